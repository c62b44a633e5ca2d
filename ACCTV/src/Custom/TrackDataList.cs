/*
 * Builds a fixed catalogue of race tracks, each carrying an id, a name, two timing figures in
 * seconds, a table of named lap sections and, where an embedded drawing exists, outline paths and
 * a canvas size. The constructor calls one builder per track. Each builder fills its fields, then
 * calls ReadPathsFromFile, which turns the TrackId into a manifest resource name through
 * ReadResourceNameFromTrack and parses that file as SVG. Builders that have section data then add
 * named positions that rise from near 0 to exactly 1. Because ReadPathsFromFile keys off TrackId,
 * each builder must set the id before calling it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ACCTV.Network.Custom;

namespace ACCTV.Custom
{
    /// <summary>
    /// Holds no state besides Tracks, and all building runs in the constructor, so each new
    /// instance parses every embedded drawing again.
    /// </summary>
    public class TrackDataList : ITrackDataList
    {
        /// <summary>
        /// Fixed at construction. Entries keep the constructor's listing order, not TrackId order:
        /// the first entry has id 9 and the second has id 1, so finding a track by id means
        /// searching on TrackId rather than indexing.
        /// </summary>
        public IReadOnlyList<TrackData> Tracks { get; }

        /// <summary>
        /// Calls the nineteen builders in turn, and every id from 1 to 19 appears exactly once
        /// among them. Each builder returns a finished TrackData, so the list holds no half-built
        /// entries once the constructor returns. A builder that throws, for example when a
        /// drawing's width or height is not an integer, aborts the whole construction.
        /// </summary>
        public TrackDataList()
        {
            // AsReadOnly wraps the list in a ReadOnlyCollection, so holders of Tracks cannot add,
            // remove or replace entries through it. The TrackData objects are still the same
            // instances, and their own setters can still change them.
            this.Tracks = new List<TrackData>()
            {
                AddBarcelona(),
                AddBrandsHatch(),
                AddHungaroring(),
                AddImola(),
                AddMisano(),
                AddMonza(),
                AddNurburgring(),
                AddPaulRicard(),
                AddSilverstone(),
                AddSpa(),
                AddZandvoort(),
                AddZolder(),
                AddKyalami(),
                AddLagunaSeca(),
                AddMountPanorama(),
                AddSuzuka(),
                AddDonnington(),
                AddOultonPark(),
                AddSnetterton()
            }.AsReadOnly();
        }

        /// <summary>
        /// Sets the pattern every builder follows: set TrackId, TrackName, PitlaneTime and
        /// AverageLaptime in the initializer, load the drawing paths for that id, then add section
        /// positions in lap order. This table has 25 entries, from SF/1 to S16/F.
        /// </summary>
        private static TrackData AddBarcelona()
        {
            // TrackId has to be set here, before ReadPathsFromFile runs, because the id alone
            // picks which embedded drawing is loaded; TrackId 9 selects the case 9 name in
            // ReadResourceNameFromTrack.
            var trackData = new TrackData
            {
                TrackId = 9,
                TrackName = "Circuit de Barcelona-Catalunya",
                PitlaneTime = 30,   /* Unit: Second */
                AverageLaptime = 104    /* Unit: Second */
            };
            // Touches only the path, height and width fields, so it does not depend on the Turns
            // entries added next, and they do not depend on it. If the id had no resource name,
            // the path fields would stay unset and the section table would still be filled.
            ReadPathsFromFile(trackData);

            /* Ref: https://www.circuitcat.com/images/PDFs/2024SF_nomenclature_NEW.pdf?v=0.1 */
            trackData.Turns.Add("SF/1", 0.152448460f);
            // Turns pairs a section label with a fraction of the lap. The values rise entry by
            // entry and the last is 1, so a section runs from the previous value up to its own.
            // Here SF/1 covers 0 to 0.15244846 and T1 covers 0.15244846 to 0.19594565, a span of
            // 0.04349719 of the lap.
            trackData.Turns.Add("T1", 0.195945650f);
            trackData.Turns.Add("T2", 0.224604380f);
            trackData.Turns.Add("T3", 0.325586500f);
            trackData.Turns.Add("S3/4", 0.355436900f);
            trackData.Turns.Add("T4", 0.423704000f);
            trackData.Turns.Add("S4/5", 0.444446270f);
            trackData.Turns.Add("T5", 0.483475630f);
            trackData.Turns.Add("S5/6", 0.504387800f);
            trackData.Turns.Add("T6", 0.539732800f);
            trackData.Turns.Add("T7", 0.566957060f);
            trackData.Turns.Add("T8", 0.589473800f);
            trackData.Turns.Add("S8/9", 0.608515100f);
            trackData.Turns.Add("T9", 0.660503500f);
            trackData.Turns.Add("S9/10", 0.730613470f);
            trackData.Turns.Add("T10", 0.769538090f);
            trackData.Turns.Add("S10/11", 0.782604630f);
            trackData.Turns.Add("T11", 0.796728730f);
            trackData.Turns.Add("T12", 0.841727600f);
            trackData.Turns.Add("S12/13", 0.856296600f);
            trackData.Turns.Add("T13", 0.885942940f);
            trackData.Turns.Add("T14", 0.901155300f);
            trackData.Turns.Add("T15", 0.920056160f);
            trackData.Turns.Add("T16", 0.965123800f);
            // The int literal 1 converts implicitly to the float value. It closes the lap, so
            // every position from T16's end at 0.9651238 up to the full lap falls in this final
            // section.
            trackData.Turns.Add("S16/F", 1);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 1. Its first section ends at 0.03316298, so far less of the lap comes
        /// before the first corner section than in the TrackId 9 table, where SF/1 runs to
        /// 0.15244846.
        /// </summary>
        private static TrackData AddBrandsHatch()
        {
            var trackData = new TrackData
            {
                TrackId = 1,
                TrackName = "Brands Hatch Circuit",
                PitlaneTime = 19,   /* Unit: Second */
                AverageLaptime = 84 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: http://archive.simhubdash.com/phantomdash/Brands_Hatch_Indy_Distances.txt */
            trackData.Turns.Add("SF/1", 0.033162980f);
            trackData.Turns.Add("T1", 0.107945800f);
            trackData.Turns.Add("S1/2", 0.131665240f);
            trackData.Turns.Add("T2", 0.180835130f);
            trackData.Turns.Add("S2/3", 0.204272690f);
            trackData.Turns.Add("T3", 0.244742000f);
            trackData.Turns.Add("S3/4", 0.287112360f);
            trackData.Turns.Add("T4", 0.355286570f);
            // The longest span in this table is S4/5, from 0.35528657 to 0.48516000, which is
            // 0.12987343 of the lap.
            trackData.Turns.Add("S4/5", 0.485160000f);
            trackData.Turns.Add("T5", 0.561112050f);
            trackData.Turns.Add("S5/6", 0.583301200f);
            trackData.Turns.Add("T6", 0.626350640f);
            trackData.Turns.Add("S6/7", 0.691226840f);
            trackData.Turns.Add("T7", 0.726704600f);
            trackData.Turns.Add("S7/8", 0.747404460f);
            trackData.Turns.Add("T8", 0.793232440f);
            trackData.Turns.Add("S8/9", 0.856981100f);
            trackData.Turns.Add("T9", 0.917266250f);
            trackData.Turns.Add("S9/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 7, following the same steps as the other builders.
        /// </summary>
        private static TrackData AddHungaroring()
        {
            var trackData = new TrackData
            {
                TrackId = 7,
                TrackName = "Hungaroring",
                PitlaneTime = 24,  /* Unit: Second */
                AverageLaptime = 104 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.hungaroring.hu/images/d/Hungaroring_pitstart_diagram_2025-magyar.pdf */
            trackData.Turns.Add("SF/1", 0.112087060f);
            trackData.Turns.Add("T1", 0.166502520f);
            // Labels are free text, so an extra corner such as T1a sits between T1 and S1a/2
            // without renumbering the rest. It spans 0.16650252 to 0.21193093, or 0.04542841 of
            // the lap.
            trackData.Turns.Add("T1a", 0.211930930f);
            trackData.Turns.Add("S1a/2", 0.236020090f);
            trackData.Turns.Add("T2", 0.292046370f);
            trackData.Turns.Add("T3", 0.334543230f);
            trackData.Turns.Add("S3/4", 0.397225740f);
            trackData.Turns.Add("T4", 0.447101500f);
            trackData.Turns.Add("T5", 0.508695000f);
            trackData.Turns.Add("S5/6", 0.533907800f);
            trackData.Turns.Add("T6", 0.552712560f);
            trackData.Turns.Add("T7", 0.570148050f);
            trackData.Turns.Add("S7/8", 0.588087860f);
            trackData.Turns.Add("T8", 0.612937100f);
            trackData.Turns.Add("T9", 0.648997840f);
            trackData.Turns.Add("S9/10", 0.662920830f);
            trackData.Turns.Add("T10", 0.696590600f);
            trackData.Turns.Add("T11", 0.743396760f);
            trackData.Turns.Add("S11/12", 0.785959400f);
            trackData.Turns.Add("T12", 0.829479040f);
            trackData.Turns.Add("S12/13", 0.851431900f);
            trackData.Turns.Add("T13", 0.894001200f);
            trackData.Turns.Add("S13/14", 0.910716900f);
            trackData.Turns.Add("T14", 0.975773400f);
            trackData.Turns.Add("S14/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 19. Its PitlaneTime of -1 is the only negative value in the list; every
        /// other builder sets a positive number of seconds.
        /// </summary>
        private static TrackData AddImola()
        {
            var trackData = new TrackData
            {
                TrackId = 19,
                TrackName = "Autodromo Enzo e Dino Ferrari",
                PitlaneTime = -1,   /* Unit: Second */
                AverageLaptime = 102 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.formula1.com/content/fom-website/en/championship/races/2023/Emilia-Romagna/_jcr_content/longform/intro-lead.img.2560.medium.PNG/1695826312314.png*/
            trackData.Turns.Add("T21", 0.019158317f);
            // Unlike the other tables, this one opens with T21 rather than SF/1. T21 covers 0 to
            // 0.01915832 and S21/1 runs on to 0.05413340, while the table closes with S20/21 at 1,
            // so the lap's zero point falls between the last label and the first.
            trackData.Turns.Add("S21/1", 0.054133400f);
            trackData.Turns.Add("T1", 0.088274196f);
            trackData.Turns.Add("S1/2", 0.116119735f);
            trackData.Turns.Add("T2", 0.151062920f);
            trackData.Turns.Add("T3", 0.174829700f);
            trackData.Turns.Add("T4", 0.211026010f);
            trackData.Turns.Add("S4/5", 0.250951530f);
            trackData.Turns.Add("T5", 0.283901180f);
            trackData.Turns.Add("T6", 0.314733270f);
            trackData.Turns.Add("S6/7", 0.333009060f);
            trackData.Turns.Add("T7", 0.377199770f);
            trackData.Turns.Add("S7/8", 0.423674000f);
            trackData.Turns.Add("T8", 0.454831180f);
            trackData.Turns.Add("T9", 0.500563146f);
            trackData.Turns.Add("T10", 0.538012700f);
            trackData.Turns.Add("T11", 0.571573700f);
            trackData.Turns.Add("T12", 0.593606000f);
            trackData.Turns.Add("T13", 0.611045060f);
            trackData.Turns.Add("S13/14", 0.663523200f);
            trackData.Turns.Add("T14", 0.689828040f);
            trackData.Turns.Add("T15", 0.713465800f);
            trackData.Turns.Add("S15/16", 0.731548000f);
            trackData.Turns.Add("T16", 0.779113530f);
            trackData.Turns.Add("S16/17", 0.798705160f);
            trackData.Turns.Add("T17", 0.820223870f);
            trackData.Turns.Add("T18", 0.861015560f);
            trackData.Turns.Add("T19", 0.897630296f);
            trackData.Turns.Add("S19/20", 0.932826460f);
            trackData.Turns.Add("T20", 0.957462550f);
            trackData.Turns.Add("S20/21", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 4, following the same order of steps as the other builders.
        /// </summary>
        private static TrackData AddMisano()
        {
            var trackData = new TrackData
            {
                TrackId = 4,
                TrackName = "Misano World Circuit",
                PitlaneTime = 28,    /* Unit: Second */
                AverageLaptime = 94  /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.formula1.com/content/fom-website/en/championship/races/2023/Italy-Misano-Adriatico/_jcr_content/longform/intro-lead.img.2560.medium.PNG/1684143299368.png */
            trackData.Turns.Add("SF/1", 0.040884178f);
            trackData.Turns.Add("T1", 0.080284150f);
            trackData.Turns.Add("T2", 0.107774080f);
            trackData.Turns.Add("T3", 0.157906070f);
            trackData.Turns.Add("S3/4", 0.173397900f);
            trackData.Turns.Add("T4", 0.206035030f);
            trackData.Turns.Add("T5", 0.227002380f);
            trackData.Turns.Add("T6", 0.271170200f);
            trackData.Turns.Add("S6/7", 0.307828220f);
            trackData.Turns.Add("T7", 0.345048930f);
            trackData.Turns.Add("S7/8", 0.368743780f);
            trackData.Turns.Add("T8", 0.433918700f);
            trackData.Turns.Add("S8/9", 0.485227560f);
            trackData.Turns.Add("T9", 0.503934560f);
            trackData.Turns.Add("T10", 0.547757700f);
            // S10/11 spans 0.54775770 to 0.65207076, which is 0.10431306 of the lap and one of the
            // longer stretches in this table.
            trackData.Turns.Add("S10/11", 0.652070760f);
            trackData.Turns.Add("T11", 0.693201800f);
            trackData.Turns.Add("S11/12", 0.725391750f);
            trackData.Turns.Add("T12", 0.756489700f);
            trackData.Turns.Add("T13", 0.799763260f);
            trackData.Turns.Add("T14", 0.833106000f);
            trackData.Turns.Add("S14/15", 0.850242850f);
            trackData.Turns.Add("T15", 0.888815460f);
            trackData.Turns.Add("S15/16", 0.909591500f);
            trackData.Turns.Add("T16", 0.953794240f);
            trackData.Turns.Add("S16/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 3, following the shared pattern.
        /// </summary>
        private static TrackData AddMonza()
        {
            var trackData = new TrackData
            {
                TrackId = 3,
                TrackName = "Monza Circuit",
                PitlaneTime = 31,    /* Unit: Second */
                AverageLaptime = 108 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.formula1.com/content/fom-website/en/championship/races/2021/Italy/_jcr_content/longform/intro-lead.img.2560.medium.PNG/1630245647777.png */
            trackData.Turns.Add("SF/1", 0.131066110f);
            trackData.Turns.Add("T1", 0.164025340f);
            trackData.Turns.Add("T2", 0.179910450f);
            trackData.Turns.Add("S2/3", 0.223129270f);
            trackData.Turns.Add("T3", 0.310633700f);
            trackData.Turns.Add("S3/4", 0.346390040f);
            trackData.Turns.Add("T4", 0.373702600f);
            trackData.Turns.Add("T5", 0.390210630f);
            trackData.Turns.Add("S5/6", 0.423798260f);
            trackData.Turns.Add("T6", 0.462374840f);
            trackData.Turns.Add("S6/7", 0.484691260f);
            trackData.Turns.Add("T7", 0.511406840f);
            // S7/8 spans 0.51140684 to 0.65619690, a share of 0.14479006 of the lap.
            trackData.Turns.Add("S7/8", 0.656196900f);
            trackData.Turns.Add("T8", 0.691437400f);
            trackData.Turns.Add("T9", 0.710796000f);
            trackData.Turns.Add("T10", 0.737402100f);
            trackData.Turns.Add("S10/11", 0.863321900f);
            trackData.Turns.Add("T11", 0.951017200f);
            trackData.Turns.Add("S11/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 8, following the shared pattern with section positions drawn from two
        /// reference sheets.
        /// </summary>
        private static TrackData AddNurburgring()
        {
            var trackData = new TrackData
            {
                TrackId = 8,
                TrackName = "Nürburgring",
                PitlaneTime = 25,    /* Unit: Second */
                AverageLaptime = 115 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.nuerburgring.de/images/rennstrecken/pdf/Bolide/2024-spielberg-1.pdf */
            /* Ref: https://www.nuerburgring.de/images/rennstrecken/pdf/Bolide/2024-hungaroring-1.pdf */
            trackData.Turns.Add("SF/1", 0.092323250f);
            trackData.Turns.Add("T1", 0.138344060f);
            trackData.Turns.Add("S1/2", 0.148923470f);
            trackData.Turns.Add("T2", 0.183847600f);
            trackData.Turns.Add("S2/3", 0.199025570f);
            trackData.Turns.Add("T3", 0.224074110f);
            trackData.Turns.Add("T4", 0.247550550f);
            trackData.Turns.Add("S4/5", 0.304775700f);
            trackData.Turns.Add("T5", 0.348798130f);
            trackData.Turns.Add("T6", 0.380789040f);
            trackData.Turns.Add("S6/7", 0.405037000f);
            // This value has fewer digits than its neighbours, but it still sits in order between
            // S6/7 at 0.405037 and T8 at 0.5063848, so T7 spans 0.0390568 of the lap.
            trackData.Turns.Add("T7", 0.4440938f);
            trackData.Turns.Add("T8", 0.506384800f);
            trackData.Turns.Add("S8/9", 0.539786900f);
            trackData.Turns.Add("T9", 0.568847060f);
            trackData.Turns.Add("T10", 0.603066700f);
            trackData.Turns.Add("S10/11", 0.644552000f);
            trackData.Turns.Add("T11", 0.680180970f);
            trackData.Turns.Add("S11/12", 0.692153630f);
            trackData.Turns.Add("T12", 0.730715040f);
            trackData.Turns.Add("S12/13", 0.776155770f);
            trackData.Turns.Add("T13", 0.817216630f);
            trackData.Turns.Add("S13/14", 0.860455700f);
            trackData.Turns.Add("T14", 0.891285840f);
            trackData.Turns.Add("T16", 0.912449800f);
            trackData.Turns.Add("S16/17", 0.930893240f);
            trackData.Turns.Add("T17", 0.970538800f);
            trackData.Turns.Add("S17/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 5, following the shared pattern.
        /// </summary>
        private static TrackData AddPaulRicard()
        {
            var trackData = new TrackData
            {
                TrackId = 5,
                TrackName = "Circuit Paul Ricard",
                PitlaneTime = 27,    /* Unit: Second */
                AverageLaptime = 115 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.formula1.com/content/fom-website/en/championship/races/2019/France/_jcr_content/longform/intro-lead.img.2560.medium.PNG/1561636309073.png */
            trackData.Turns.Add("SF/1", 0.087654054f);
            trackData.Turns.Add("T1", 0.121177170f);
            trackData.Turns.Add("T2", 0.143823790f);
            trackData.Turns.Add("S2/3", 0.211748260f);
            trackData.Turns.Add("T3", 0.235876010f);
            trackData.Turns.Add("T4", 0.256639700f);
            trackData.Turns.Add("T5", 0.273290960f);
            trackData.Turns.Add("T6", 0.316712350f);
            trackData.Turns.Add("T7", 0.351185700f);
            // Label numbers can skip: S7/10 runs from the end of T7 straight to T10, covering
            // 0.35118570 to 0.64918435, which is 0.29799865 of the lap.
            trackData.Turns.Add("S7/10", 0.649184350f);
            trackData.Turns.Add("T10", 0.707328560f);
            trackData.Turns.Add("S10/11", 0.725350600f);
            trackData.Turns.Add("T11", 0.792807940f);
            trackData.Turns.Add("S11/12", 0.811238900f);
            trackData.Turns.Add("T12", 0.851087200f);
            trackData.Turns.Add("T13", 0.900056360f);
            trackData.Turns.Add("T14", 0.937578000f);
            trackData.Turns.Add("T15", 0.954967860f);
            trackData.Turns.Add("S15/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 6, following the shared pattern.
        /// </summary>
        private static TrackData AddSilverstone()
        {
            var trackData = new TrackData
            {
                TrackId = 6,
                TrackName = "Silverstone",
                PitlaneTime = 23,    /* Unit: Second */
                AverageLaptime = 118 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.formula1.com/content/fom-website/en/championship/races/2019/Great-Britain/_jcr_content/longform/intro-lead.img.2560.medium.PNG/1561548327428.png */
            trackData.Turns.Add("SF/1", 0.024084473f);
            trackData.Turns.Add("T1", 0.072086730f);
            trackData.Turns.Add("S1/2", 0.124555446f);
            trackData.Turns.Add("T2", 0.143031060f);
            trackData.Turns.Add("T3", 0.160134850f);
            trackData.Turns.Add("S3/4", 0.172317310f);
            trackData.Turns.Add("T4", 0.191115700f);
            trackData.Turns.Add("T5", 0.220698150f);
            trackData.Turns.Add("T6", 0.249607220f);
            // S6/7 spans 0.24960722 to 0.35142928, a share of 0.10182206 of the lap.
            trackData.Turns.Add("S6/7", 0.351429280f);
            trackData.Turns.Add("T7", 0.408113150f);
            trackData.Turns.Add("S7/8", 0.441977680f);
            trackData.Turns.Add("T8", 0.462682000f);
            trackData.Turns.Add("T9", 0.490919380f);
            trackData.Turns.Add("T10", 0.518272600f);
            trackData.Turns.Add("S10/11", 0.572109200f);
            trackData.Turns.Add("T11", 0.611239000f);
            trackData.Turns.Add("T12", 0.642865900f);
            trackData.Turns.Add("S12/13", 0.660157440f);
            trackData.Turns.Add("T13", 0.686996800f);
            trackData.Turns.Add("T14", 0.708429750f);
            trackData.Turns.Add("S14/15", 0.722468000f);
            trackData.Turns.Add("T15", 0.749304060f);
            trackData.Turns.Add("S15/16", 0.831385730f);
            trackData.Turns.Add("T16", 0.875032700f);
            trackData.Turns.Add("T17", 0.916017800f);
            trackData.Turns.Add("S17/18", 0.933605550f);
            trackData.Turns.Add("T18", 0.973945140f);
            trackData.Turns.Add("S18/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 2. Its PitlaneTime of 57 seconds is the largest in the list.
        /// </summary>
        private static TrackData AddSpa()
        {
            var trackData = new TrackData
            {
                TrackId = 2,
                TrackName = "Circuit de Spa-Francorchamps",
                PitlaneTime = 57,    /* Unit: Second */
                AverageLaptime = 138 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.formula1.com/content/fom-website/en/championship/races/2021/Belgium/_jcr_content/longform/intro-lead.img.2560.medium.PNG/1639735151295.png */
            trackData.Turns.Add("SF/1", 0.040047616f);
            trackData.Turns.Add("T1", 0.063047170f);
            trackData.Turns.Add("S1/2", 0.143230620f);
            trackData.Turns.Add("T2", 0.153806280f);
            trackData.Turns.Add("T3", 0.171389480f);
            trackData.Turns.Add("T4", 0.194313330f);
            // S4/5 spans 0.19431333 to 0.32272154, which is 0.12840821 of the lap.
            trackData.Turns.Add("S4/5", 0.322721540f);
            trackData.Turns.Add("T5", 0.348720900f);
            trackData.Turns.Add("T6", 0.367223530f);
            trackData.Turns.Add("T7", 0.392244670f);
            trackData.Turns.Add("S7/8", 0.414854300f);
            trackData.Turns.Add("T8", 0.450302630f);
            trackData.Turns.Add("S8/9", 0.460704600f);
            trackData.Turns.Add("T9", 0.483807980f);
            trackData.Turns.Add("S9/10", 0.529176530f);
            trackData.Turns.Add("T10", 0.558918360f);
            trackData.Turns.Add("T11", 0.598499500f);
            trackData.Turns.Add("S11/12", 0.626507400f);
            trackData.Turns.Add("T12", 0.655124250f);
            trackData.Turns.Add("T13", 0.677483000f);
            trackData.Turns.Add("S13/14", 0.694458200f);
            trackData.Turns.Add("T14", 0.714471800f);
            trackData.Turns.Add("S14/15", 0.724626000f);
            trackData.Turns.Add("T15", 0.755493940f);
            trackData.Turns.Add("S15/16", 0.829542500f);
            trackData.Turns.Add("T16", 0.859921200f);
            trackData.Turns.Add("S16/17", 0.872732940f);
            trackData.Turns.Add("T17", 0.906270150f);
            trackData.Turns.Add("S17/18", 0.944186500f);
            trackData.Turns.Add("T18", 0.966054440f);
            trackData.Turns.Add("T19", 0.981696840f);
            trackData.Turns.Add("S19/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 11, following the shared pattern.
        /// </summary>
        private static TrackData AddZandvoort()
        {
            var trackData = new TrackData
            {
                TrackId = 11,
                TrackName = "Circuit Zandvoort",
                PitlaneTime = 19,    /* Unit: Second */
                AverageLaptime = 96  /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.formula1.com/content/fom-website/en/championship/races/2021/Netherlands/_jcr_content/longform/intro-lead.img.2560.medium.PNG/1629203097985.png */
            trackData.Turns.Add("SF/1", 0.056471580f);
            trackData.Turns.Add("T1", 0.117013670f);
            trackData.Turns.Add("S1/2", 0.152679100f);
            trackData.Turns.Add("T2", 0.182209370f);
            trackData.Turns.Add("S2/3", 0.193498760f);
            trackData.Turns.Add("T3", 0.238615110f);
            trackData.Turns.Add("T4", 0.285717220f);
            trackData.Turns.Add("T5", 0.330683230f);
            trackData.Turns.Add("T6", 0.368175630f);
            trackData.Turns.Add("S6/7", 0.382753370f);
            trackData.Turns.Add("T7", 0.446711100f);
            trackData.Turns.Add("S7/8", 0.469737470f);
            trackData.Turns.Add("T8", 0.508948150f);
            trackData.Turns.Add("S8/9", 0.529845200f);
            trackData.Turns.Add("T9", 0.563786030f);
            trackData.Turns.Add("S9/10", 0.583111700f);
            trackData.Turns.Add("T10", 0.628675700f);
            trackData.Turns.Add("S10/11", 0.712560800f);
            trackData.Turns.Add("T11", 0.742950440f);
            trackData.Turns.Add("T12", 0.774532100f);
            trackData.Turns.Add("S12/13", 0.811959000f);
            trackData.Turns.Add("T13", 0.858942300f);
            // A single corner entry can take a wide share of the lap: T14 covers 0.85894230 to
            // 0.93717390, which is 0.07823160.
            trackData.Turns.Add("T14", 0.937173900f);
            trackData.Turns.Add("S14/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 10, following the shared pattern.
        /// </summary>
        private static TrackData AddZolder()
        {
            var trackData = new TrackData
            {
                TrackId = 10,
                TrackName = "Circuit Zolder",
                PitlaneTime = 30,    /* Unit: Second */
                AverageLaptime = 88  /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.timeattack.be/attachment/159mberekening%20circuit%20opstelling.pdf?cof=█▓▒░FORID░▒▓█%3D16238112148223&token=<TOKEN> */
            trackData.Turns.Add("SF/1", 0.048068184f);
            trackData.Turns.Add("T1", 0.106335660f);
            trackData.Turns.Add("S1/2", 0.133160300f);
            trackData.Turns.Add("T2", 0.183689530f);
            trackData.Turns.Add("T3", 0.240856740f);
            trackData.Turns.Add("S3/4", 0.262270030f);
            trackData.Turns.Add("T4", 0.322203100f);
            // S4/5 spans 0.32220310 to 0.41164532, a share of 0.08944222 of the lap.
            trackData.Turns.Add("S4/5", 0.411645320f);
            trackData.Turns.Add("T5", 0.446529180f);
            trackData.Turns.Add("T6", 0.466800400f);
            trackData.Turns.Add("S6/7", 0.511877830f);
            trackData.Turns.Add("T7", 0.559402300f);
            trackData.Turns.Add("T8", 0.585991900f);
            trackData.Turns.Add("T9", 0.599698500f);
            trackData.Turns.Add("T10", 0.627272200f);
            trackData.Turns.Add("T11", 0.672949100f);
            trackData.Turns.Add("S11/12", 0.736044100f);
            trackData.Turns.Add("T12", 0.778554000f);
            trackData.Turns.Add("T13", 0.794197560f);
            trackData.Turns.Add("T14", 0.809604350f);
            trackData.Turns.Add("S14/15", 0.878347340f);
            trackData.Turns.Add("T15", 0.914060300f);
            trackData.Turns.Add("T16", 0.941006060f);
            trackData.Turns.Add("S16/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 12, following the shared pattern.
        /// </summary>
        private static TrackData AddKyalami()
        {
            var trackData = new TrackData
            {
                TrackId = 12,
                TrackName = "Kyalami Grand Prix Circuit",
                PitlaneTime = 18,    /* Unit: Second */
                AverageLaptime = 102 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.formula1.com/content/fom-website/en/championship/races/2021/South-Africa/_jcr_content/longform/intro-lead.img.2560.medium.PNG/1637247489687.png */
            trackData.Turns.Add("SF/1", 0.046576418f);
            trackData.Turns.Add("T1", 0.075059330f);
            trackData.Turns.Add("S1/2", 0.122636095f);
            trackData.Turns.Add("T2", 0.171996950f);
            trackData.Turns.Add("T3", 0.197466270f);
            trackData.Turns.Add("T4", 0.218311340f);
            trackData.Turns.Add("T5", 0.249911560f);
            // S5/6 spans 0.24991156 to 0.32219020, which is 0.07227864 of the lap.
            trackData.Turns.Add("S5/6", 0.322190200f);
            trackData.Turns.Add("T6", 0.395720120f);
            trackData.Turns.Add("S6/7", 0.415550300f);
            trackData.Turns.Add("T7", 0.456574350f);
            trackData.Turns.Add("S7/8", 0.485792500f);
            trackData.Turns.Add("T8", 0.517003000f);
            trackData.Turns.Add("T9", 0.563252570f);
            trackData.Turns.Add("S9/10", 0.616293000f);
            trackData.Turns.Add("T10", 0.648914100f);
            trackData.Turns.Add("T11", 0.675813400f);
            trackData.Turns.Add("S11/12", 0.733199540f);
            trackData.Turns.Add("T12", 0.774819430f);
            trackData.Turns.Add("S12/13", 0.802845950f);
            trackData.Turns.Add("T13", 0.841067900f);
            trackData.Turns.Add("T14", 0.871477070f);
            trackData.Turns.Add("T15", 0.900518800f);
            trackData.Turns.Add("S15/16", 0.925291400f);
            trackData.Turns.Add("T16", 0.962038800f);
            trackData.Turns.Add("S16/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 14, following the shared pattern.
        /// </summary>
        private static TrackData AddLagunaSeca()
        {
            var trackData = new TrackData
            {
                TrackId = 14,
                TrackName = "WeatherTech Raceway Laguna Seca",
                PitlaneTime = 21,    /* Unit: Second */
                AverageLaptime = 82  /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.worldsuperbike.com/content/dam/websites/wsbk/races/2022/usa/circuit/1280x1280_Layout_2023_Laguna_Seca.png */
            trackData.Turns.Add("SF/1", 0.052910984f);
            trackData.Turns.Add("T1", 0.083237010f);
            trackData.Turns.Add("S1/2", 0.100662420f);
            trackData.Turns.Add("T2", 0.166980650f);
            trackData.Turns.Add("S2/3", 0.195246860f);
            trackData.Turns.Add("T3", 0.243523840f);
            trackData.Turns.Add("S3/4", 0.278024440f);
            trackData.Turns.Add("T4", 0.320114850f);
            trackData.Turns.Add("S4/5", 0.398682920f);
            trackData.Turns.Add("T5", 0.462399300f);
            trackData.Turns.Add("S5/6", 0.526094200f);
            trackData.Turns.Add("T6", 0.568799730f);
            trackData.Turns.Add("S6/7", 0.650742770f);
            trackData.Turns.Add("T7", 0.674090400f);
            trackData.Turns.Add("T8", 0.692436500f);
            // T8a is an extra label between T8 and S8/9, spanning 0.69243650 to 0.71390030, which
            // is 0.02146380 of the lap.
            trackData.Turns.Add("T8a", 0.713900300f);
            trackData.Turns.Add("S8/9", 0.739049550f);
            trackData.Turns.Add("T9", 0.789349100f);
            trackData.Turns.Add("S9/10", 0.811561470f);
            trackData.Turns.Add("T10", 0.856851900f);
            trackData.Turns.Add("S10/11", 0.892716770f);
            trackData.Turns.Add("T11", 0.934051200f);
            trackData.Turns.Add("S11/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 13, following the shared pattern.
        /// </summary>
        private static TrackData AddMountPanorama()
        {
            var trackData = new TrackData
            {
                TrackId = 13,
                TrackName = "Mount Panorama Circuit",
                PitlaneTime = 19,    /* Unit: Second */
                AverageLaptime = 122 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.supercars.com.au/media/x5vafw4j/map_0000_supercars_bathurst300_2560x1600.jpg?rmode=pad&width=1280&format=png */
            trackData.Turns.Add("SF/1", 0.045824487f);
            trackData.Turns.Add("T1", 0.077629514f);
            trackData.Turns.Add("S1/2", 0.220661270f);
            trackData.Turns.Add("T2", 0.269435580f);
            trackData.Turns.Add("S2/3", 0.299749520f);
            trackData.Turns.Add("T3", 0.316463400f);
            trackData.Turns.Add("T4", 0.338824570f);
            trackData.Turns.Add("T5", 0.367035750f);
            trackData.Turns.Add("T6", 0.386332700f);
            trackData.Turns.Add("T7", 0.411327960f);
            trackData.Turns.Add("T8", 0.428041820f);
            trackData.Turns.Add("T9", 0.454957800f);
            trackData.Turns.Add("S9/10", 0.471801900f);
            trackData.Turns.Add("T10", 0.504875200f);
            trackData.Turns.Add("S10/11", 0.526528100f);
            trackData.Turns.Add("T11", 0.539847900f);
            trackData.Turns.Add("T12", 0.552965640f);
            trackData.Turns.Add("T13", 0.564943700f);
            trackData.Turns.Add("T14", 0.573908700f);
            trackData.Turns.Add("T15", 0.589634500f);
            trackData.Turns.Add("T16", 0.602954860f);
            trackData.Turns.Add("T17", 0.620504740f);
            trackData.Turns.Add("T18", 0.640178260f);
            trackData.Turns.Add("S18/19", 0.659757000f);
            trackData.Turns.Add("T19", 0.676116470f);
            // S19/20 spans 0.67611647 to 0.83659554, which is 0.16047907 of the lap, the longest
            // stretch in this table.
            trackData.Turns.Add("S19/20", 0.836595540f);
            trackData.Turns.Add("T20", 0.856297850f);
            trackData.Turns.Add("S20/21", 0.878383900f);
            trackData.Turns.Add("T21", 0.898437140f);
            trackData.Turns.Add("T22", 0.921506170f);
            trackData.Turns.Add("S22/23", 0.967778800f);
            // T23 ends at 0.99449, so the closing S23/F section covers only 0.00551 of the lap.
            trackData.Turns.Add("T23", 0.994490000f);
            trackData.Turns.Add("S23/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 15, following the shared pattern.
        /// </summary>
        private static TrackData AddSuzuka()
        {
            var trackData = new TrackData
            {
                TrackId = 15,
                TrackName = "Suzuka Circuit",
                PitlaneTime = 27,    /* Unit: Second */
                AverageLaptime = 120 /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            /* Ref: https://www.f1-fansite.com/wp-content/uploads/2019/03/Suzuka-Circuit-Illustration.jpg */
            trackData.Turns.Add("SF/1", 0.055753566f);
            trackData.Turns.Add("T1", 0.081437830f);
            trackData.Turns.Add("T2", 0.114914630f);
            trackData.Turns.Add("S2/3", 0.132562340f);
            trackData.Turns.Add("T3", 0.150671990f);
            trackData.Turns.Add("T4", 0.178801500f);
            trackData.Turns.Add("T5", 0.203886670f);
            trackData.Turns.Add("T6", 0.239996910f);
            trackData.Turns.Add("T7", 0.275808500f);
            trackData.Turns.Add("S7/8", 0.335266600f);
            trackData.Turns.Add("T8", 0.352671560f);
            trackData.Turns.Add("S8/9", 0.363016000f);
            trackData.Turns.Add("T9", 0.38568664f);
            trackData.Turns.Add("S9/10", 0.421389500f);
            trackData.Turns.Add("T10", 0.439770700f);
            trackData.Turns.Add("T11", 0.467409000f);
            trackData.Turns.Add("S11/12", 0.483047750f);
            trackData.Turns.Add("T12", 0.578290050f);
            trackData.Turns.Add("S12/13", 0.590646860f);
            trackData.Turns.Add("T13", 0.620103240f);
            trackData.Turns.Add("T14", 0.666475060f);
            // S14/15 spans 0.66647506 to 0.79351380, a share of 0.12703874 of the lap.
            trackData.Turns.Add("S14/15", 0.793513800f);
            trackData.Turns.Add("T15", 0.842385200f);
            trackData.Turns.Add("S15/16", 0.864430300f);
            trackData.Turns.Add("T16", 0.884734300f);
            trackData.Turns.Add("T17", 0.898150440f);
            trackData.Turns.Add("T18", 0.940615100f);
            trackData.Turns.Add("S18/F", 1f);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 18 and loads its drawing but adds no Turns entries, so its section table
        /// is whatever TrackData starts with.
        /// </summary>
        private static TrackData AddDonnington()
        {
            var trackData = new TrackData
            {
                TrackId = 18,
                TrackName = "Donington Park",
                PitlaneTime = 18,   /* Unit: Second */
                AverageLaptime = 88    /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 17 and loads its drawing but adds no Turns entries, so its section table
        /// is whatever TrackData starts with.
        /// </summary>
        private static TrackData AddOultonPark()
        {
            var trackData = new TrackData
            {
                TrackId = 17,
                TrackName = "Oulton Park",
                PitlaneTime = 14,   /* Unit: Second */
                AverageLaptime = 94    /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            return trackData;
        }

        /// <summary>
        /// Builds TrackId 16 and loads its drawing but adds no Turns entries, so its section table
        /// is whatever TrackData starts with.
        /// </summary>
        private static TrackData AddSnetterton()
        {
            var trackData = new TrackData
            {
                TrackId = 16,
                TrackName = "Snetterton Circuit",
                PitlaneTime = 20,   /* Unit: Second */
                AverageLaptime = 107    /* Unit: Second */
            };
            ReadPathsFromFile(trackData);

            return trackData;
        }

        /// <summary>
        /// Fills PathLap, PathSF, PathS12, PathS23, Height and Width from the embedded SVG that
        /// matches the track's id. It returns early, leaving those fields untouched, only when
        /// ReadResourceNameFromTrack yields a blank name. Otherwise the named resource must exist
        /// and parse as XML, or the load throws.
        /// </summary>
        private static void ReadPathsFromFile(TrackData trackData)
        {
            // The executing assembly is the one that holds this class, so the drawings must be
            // embedded in that same assembly.
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = ReadResourceNameFromTrack(trackData);

            // Only the switch's default returns an empty string. Since ids 1 to 19 all have cases,
            // this exit is taken only for an id outside that range.
            if (string.IsNullOrWhiteSpace(resourceName)) return;

            // Elements match only in this exact namespace. A path or svg element written without
            // it is not found, which leaves the matching fields null or zero.
            var ns = (XNamespace)"http://www.w3.org/2000/svg";
            // The lookup expects the manifest name to be the assembly name, then .Custom.Svg.,
            // then the switch's string, then .svg. Renaming the file, the folder or a switch
            // string without changing the others breaks the match.
            var resourcePath = assembly.GetName().Name + ".Custom.Svg." + resourceName + ".svg";
            // using var disposes the stream when the method returns, which is after parsing has
            // finished reading it.
            using var stream = assembly.GetManifestResourceStream(resourcePath);
            // XDocument.Load reads the whole stream into memory, so nothing below depends on the
            // stream staying open.
            var doc = XDocument.Load(stream!);
            // Materialising the path elements once lets the four lookups below scan a list instead
            // of walking the document tree four times.
            var elems = doc.Descendants(ns + "path").ToImmutableList();

            // Takes the first path whose id attribute compares equal to Lap under EqualsI. A path
            // with no id gives null, and the ?? false treats it as no match. If two paths share
            // the id, only the first in document order is used.
            var lap = elems.FirstOrDefault(x => x.Attribute("id")?.Value.EqualsI("Lap") ?? false);
            // The d attribute holds the SVG path data string. A missing element or attribute
            // leaves PathLap null rather than throwing.
            trackData.PathLap = lap?.Attribute("d")?.Value;

            // The same lookup is repeated for the SF, S12 and S23 ids. Each lookup stands alone,
            // so a drawing may supply any subset of the four paths.
            var sf = elems.FirstOrDefault(x => x.Attribute("id")?.Value.EqualsI("SF") ?? false);
            trackData.PathSF = sf?.Attribute("d")?.Value;

            var s12 = elems.FirstOrDefault(x => x.Attribute("id")?.Value.EqualsI("S12") ?? false);
            trackData.PathS12 = s12?.Attribute("d")?.Value;

            var s23 = elems.FirstOrDefault(x => x.Attribute("id")?.Value.EqualsI("S23") ?? false);
            trackData.PathS23 = s23?.Attribute("d")?.Value;

            // Only the first svg element in document order supplies the canvas size; in a normal
            // file that is the root element.
            var svg = doc.Descendants(ns + "svg").ToImmutableList();
            // Convert.ToInt32 of a null string returns 0, so a missing svg element or attribute
            // gives a size of 0. A value such as 100px or 10.5 is not an integer string, so it
            // throws FormatException and aborts the whole TrackDataList construction.
            trackData.Height = Convert.ToInt32(svg.FirstOrDefault()?.Attribute("height")?.Value);
            trackData.Width = Convert.ToInt32(svg.FirstOrDefault()?.Attribute("width")?.Value);
        }

        /// <summary>
        /// Maps a TrackId to the base name of its embedded drawing. Every id from 1 to 19 has a
        /// case, matching the ids the builders set, and each id maps to a distinct name.
        /// </summary>
        private static string ReadResourceNameFromTrack(TrackData trackData)
        {
            // Adding a track needs a case here as well as a builder. Without the case, the default
            // yields an empty name and the track gets no drawing paths or size.
            switch (trackData.TrackId)
            {
                case 1:
                    return "BrandsHatch";
                case 2:
                    return "Spa";
                case 3:
                    return "Monza";
                case 4:
                    return "Misano";
                case 5:
                    return "PaulRicard";
                case 6:
                    return "Silverstone";
                case 7:
                    return "Hungaroring";
                case 8:
                    return "Nurburgring";
                case 9:
                    return "Barcelona";
                case 10:
                    return "Zolder";
                case 11:
                    return "Zandvoort";
                case 12:
                    return "Kyalami";
                case 13:
                    return "MountPanorama";
                case 14:
                    return "LagunaSeca";
                case 15:
                    return "Suzuka";
                case 16:
                    return "Snetterton";
                case 17:
                    return "OultonPark";
                case 18:
                    return "Donnington";
                case 19:
                    return "Imola";
                // ReadPathsFromFile checks for this empty string and skips loading when it sees
                // it.
                default:
                    return string.Empty;
            }
        }
    }

}
