/*
 * Holds one driver's profile fields read from JSON, storing each one through the base class's Get
 * and Set. It also derives a Nationality enum value from the free-text origin code. AccNationality
 * has no storage of its own: Parse recomputes it from Nationality on every read, and the
 * Nationality setter calls NotifyUpdate for it.
 */
using ACCTV.Network;
using ACCTV.Interfaces.Custom.LFM;
using System.Text.Json.Serialization;
using ACCTV.Helper;

namespace ACCTV.Custom.LFM;
public class Driver : KSObservableObject, IDriver
{
    /// <summary>
    /// Bound to the JSON key origin rather than a nationality field. The setter calls NotifyUpdate
    /// for AccNationality because that value depends entirely on this text.
    /// </summary>
    [JsonPropertyName("origin")]
    public string Nationality { get => Get<string>(); set { NotifyUpdate(nameof(AccNationality)); Set(value); } }
    /// <summary>
    /// Lowercases the stored code before the case-sensitive switch in Parse, so GB and gb both map
    /// to Great_Britain. A null origin passes null through the null-conditional call and ends up at
    /// the default case.
    /// </summary>
    public Nationality AccNationality { get => Parse(Nationality?.ToLower()); }

    [JsonPropertyName("team")]
    public string Team { get => Get<string>(); set => Set(value); }

    /// <summary>
    /// Rating is an int and SafetyRating a string, so the JSON must supply rating as a number and
    /// safety_rating as text, or deserialization fails under the serializer's default rules.
    /// </summary>
    [JsonPropertyName("rating")]
    public int Rating { get => Get<int>(); set => Set(value); }

    [JsonPropertyName("safety_rating")]
    public string SafetyRating { get => Get<string>(); set => Set(value); }

    /// <summary>
    /// Maps a lowercase origin code to a Nationality through an exact string match. For example,
    /// origin fr arrives as fr and returns France, while FR passed in directly would miss every
    /// case. Adding a country means adding a case with the lowercase code the JSON uses.
    /// </summary>
    private Nationality Parse(string NatAbbr)
    {
        switch (NatAbbr)
        {
            case "it":
                return Network.Nationality.Italy;
            case "de":
                return Network.Nationality.Germany;
            case "fr":
                return Network.Nationality.France;
            case "es":
                return Network.Nationality.Spain;
            case "gb":
                return Network.Nationality.Great_Britain;
            case "hu":
                return Network.Nationality.Hungary;
            case "be":
                return Network.Nationality.Belgium;
            case "ch":
                return Network.Nationality.Switzerland;
            case "at":
                return Network.Nationality.Austria;
            case "ru":
                return Network.Nationality.Russian;
            case "th":
                return Network.Nationality.Thailand;
            case "nl":
                return Network.Nationality.Netherlands;
            case "pl":
                return Network.Nationality.Poland;
            case "ar":
                return Network.Nationality.Argentina;
            case "mc":
                return Network.Nationality.Monaco;
            case "ie":
                return Network.Nationality.Ireland;
            case "br":
                return Network.Nationality.Brazil;
            case "za":
                return Network.Nationality.South_Africa;
            case "pr":
                return Network.Nationality.Puerto_Rico;
            case "sk":
                return Network.Nationality.Slovakia;
            case "om":
                return Network.Nationality.Oman;
            case "gr":
                return Network.Nationality.Greece;
            case "sa":
                return Network.Nationality.Saudi_Arabia;
            case "no":
                return Network.Nationality.Norway;
            case "tr":
                return Network.Nationality.Turkey;
            case "kr":
                return Network.Nationality.South_Korea;
            case "lb":
                return Network.Nationality.Lebanon;
            case "am":
                return Network.Nationality.Armenia;
            case "mx":
                return Network.Nationality.Mexico;
            case "se":
                return Network.Nationality.Sweden;
            case "fi":
                return Network.Nationality.Finland;
            case "dk":
                return Network.Nationality.Denmark;
            case "hr":
                return Network.Nationality.Croatia;
            case "ca":
                return Network.Nationality.Canada;
            case "cn":
                return Network.Nationality.China;
            case "pt":
                return Network.Nationality.Portugal;
            case "sg":
                return Network.Nationality.Singapore;
            case "id":
                return Network.Nationality.Indonesia;
            case "us":
                return Network.Nationality.USA;
            case "nz":
                return Network.Nationality.New_Zealand;
            case "au":
                return Network.Nationality.Australia;
            case "sm":
                return Network.Nationality.San_Marino;
            case "ae":
                return Network.Nationality.UAE;
            case "lu":
                return Network.Nationality.Luxembourg;
            case "kw":
                return Network.Nationality.Kuwait;
            case "hk":
                return Network.Nationality.Hong_Kong;
            case "co":
                return Network.Nationality.Colombia;
            case "jp":
                return Network.Nationality.Japan;
            case "ad":
                return Network.Nationality.Andorra;
            case "az":
                return Network.Nationality.Azerbaijan;
            case "bg":
                return Network.Nationality.Bulgaria;
            case "cu":
                return Network.Nationality.Cuba;
            case "cz":
                return Network.Nationality.Czech_Republic;
            case "ee":
                return Network.Nationality.Estonia;
            case "ge":
                return Network.Nationality.Georgia;
            case "in":
                return Network.Nationality.India;
            case "il":
                return Network.Nationality.Israel;
            case "jm":
                return Network.Nationality.Jamaica;
            case "lv":
                return Network.Nationality.Latvia;
            case "lt":
                return Network.Nationality.Lithuania;
            case "mo":
                return Network.Nationality.Macau;
            case "my":
                return Network.Nationality.Malaysia;
            case "np":
                return Network.Nationality.Nepal;
            case "nc":
                return Network.Nationality.New_Caledonia;
            case "ng":
                return Network.Nationality.Nigeria;
            case "pg":
                return Network.Nationality.Papua_New_Guinea;
            case "ph":
                return Network.Nationality.Philippines;
            case "qa":
                return Network.Nationality.Qatar;
            case "ro":
                return Network.Nationality.Romania;
            // Two codes in this switch have three letters, sco and wal; every other code has two
            // letters.
            case "sco":
                return Network.Nationality.Scotland;
            case "rs":
                return Network.Nationality.Serbia;
            case "si":
                return Network.Nationality.Slovenia;
            case "tw":
                return Network.Nationality.Taiwan;
            case "ua":
                return Network.Nationality.Ukraine;
            case "ve":
                return Network.Nationality.Venezuela;
            case "wal":
                return Network.Nationality.Wales;
            case "ir":
                return Network.Nationality.Iran;
            case "bh":
                return Network.Nationality.Bahrain;
            case "zw":
                return Network.Nationality.Zimbabwe;
            case "cl":
                return Network.Nationality.Chile;
            case "uy":
                return Network.Nationality.Uruguay;
            case "mg":
                return Network.Nationality.Madagascar;

            // Unknown or null codes give the numeric value -1 cast to Nationality instead of
            // throwing, so callers receive a value rather than an exception.
            default:
                return (Nationality)(-1);
        }
    }
}
