/*
 * Checks an activation key against a REST backend in one of two modes: bound to this machine's
 * registry GUID, or bound to the Steam account reported by SteamBridge. Each path first checks
 * locally that the key text is a GUID, then posts a JSON request with RestSharp. The HTTP status
 * and body text become a KeyResponse, and failures write a user-facing message to
 * ValidationErrorMessage. A successful check parses the body into Features and, when enabled,
 * saves the key under AppName.
 */
using ACCTV.Library.Custom;
using ACCTV.Library.Helper;
using Microsoft.Win32;
using RestSharp;
using System.Net;
using System.Net.Http;
using ACCTV.Library.Exceptions;

namespace ACCTV.Library;

public class Login
{
    /// <summary>
    /// Holds the text of the last failure that set it; HasValidationError is true whenever that
    /// text is not blank.
    /// </summary>
    public string? ValidationErrorMessage { get; set; }
    public bool HasValidationError
    {
        get =>
            !string.IsNullOrWhiteSpace(ValidationErrorMessage);
    }

    /// <summary>
    /// Filled from the response body after a 200 reply in either validation mode.
    /// </summary>
    public Features Features { get; set; }
    readonly AppName AppType;
    readonly string AppName;
    readonly bool SaveLoginFile;
    readonly SteamBridge SteamBridge;

    /// <summary>
    /// SteamBridge is used only by ValidateSteam. saveLoginFile decides whether a successful check
    /// persists the key.
    /// </summary>
    public Login(AppName appType, string appName, SteamBridge? steamBridge = null, bool saveLoginFile = true)
    {
        AppType = appType;
        AppName = appName;
        SaveLoginFile = saveLoginFile;
        SteamBridge = steamBridge;
    }

    public async Task<KeyResponse> ValidateLoginKey(string activationKeyText, ValidationMode validationMode = ValidationMode.Machine)
    {
        if (validationMode == ValidationMode.Steam)
            return await ValidateSteam(activationKeyText);

        return await ValidateMachine(activationKeyText);
    }

    public async Task<KeyResponse> ValidateMachine(string activationKeyText)
    {
        const string baseURL = "https://backend.example/api/";
        // Reads the machine GUID from the registry. A missing key gives null and a missing value
        // gives the empty default; both end up as empty text and fail the check below.
        string machineId = (string?)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", string.Empty) ?? string.Empty;

        if (string.IsNullOrWhiteSpace(activationKeyText) || !Guid.TryParse(activationKeyText, out var key))
        {
            ValidationErrorMessage = "Invalid Activation Key";
            return new KeyResponse
            {
                KeyState = KeyState.Error,
                SteamName = null,
                SteamId = 0
            };
        }

        if (string.IsNullOrWhiteSpace(machineId) || !Guid.TryParse(machineId, out var machine))
        {
            ValidationErrorMessage = "Couldn't read machine ID";
            return new KeyResponse
            {
                KeyState = KeyState.Error,
                SteamName = null,
                SteamId = 0
            };
        }



        var request = new LoginRequest
        {
            Key = key,
            MachineId = machine,
            MachineName = Environment.MachineName,
            AppName = AppType
        };
        var client = new RestClient(baseURL);
        var req = new RestRequest("Auth", Method.Post)
            .AddJsonBody(request, "application/json");
        // ConfigureAwait(false) lets the rest of the method resume off the caller's context.
        var response = await client.ExecuteAsync(req).ConfigureAwait(false);

        if (response.StatusCode != HttpStatusCode.OK)
        {
            ValidationErrorMessage = "Unknown error during Activation Key check!";
            // If the non-200 body names a KeyState, ignoring case, that state picks the message;
            // otherwise state is the enum's default value and the generic message stays. The
            // parsed state is returned as is, so callers see Expired or ActivationLimitReached
            // directly.
            if (Enum.TryParse<KeyState>(response.Content, true, out var state))
                ValidationErrorMessage = state switch
                {
                    KeyState.Expired => "Activation Key expired!",
                    KeyState.ActivationLimitReached => "Activation Key reached activation limit!",
                    KeyState.Error => "Unknown error during Activation Key check!",
                    _ => ValidationErrorMessage,
                };

            return new KeyResponse
            {
                KeyState = state,
                SteamName = null,
                SteamId = 0
            };
        }

        // The 200 body is parsed case-insensitively as a Features name. If it does not parse,
        // Features gets the enum's default value and the login still succeeds.
        Enum.TryParse(response.Content, true, out Features features);
        Features = features;

        if (SaveLoginFile)
            key.SaveLoginFile(AppName);


        return new KeyResponse
        {
            KeyState = KeyState.Valid,
            SteamName = null,
            SteamId = 0
        };
    }

    /// <summary>
    /// Sends the key with SteamId 0 as a DELETE to SteamAuth. Only a 200 reply counts as success;
    /// any other status gives Error with a generic message.
    /// </summary>
    public async Task<KeyResponse> DeleteSteamBindingRequest(string activationKeyText)
    {
        const string baseURL = "https://backend.example/api/";

        if (string.IsNullOrWhiteSpace(activationKeyText) || !Guid.TryParse(activationKeyText, out var key))
        {
            ValidationErrorMessage = "Invalid Activation Key";
            return new KeyResponse
            {
                KeyState = KeyState.Error,
                SteamName = null,
                SteamId = 0
            };
        }

        var request = new SteamLoginRequest
        {
            Key = key,
            SteamId = 0,
            AppName = AppType
        };
        var client = new RestClient(baseURL);
        var req = new RestRequest("SteamAuth", Method.Delete)
            .AddJsonBody(request, "application/json");
        var response = await client.ExecuteAsync(req).ConfigureAwait(false);

        if (response.StatusCode == HttpStatusCode.OK)
        {
            return new KeyResponse
            {
                KeyState = KeyState.Valid,
                SteamName = "",
                SteamId = 0
            };
        }

        ValidationErrorMessage = "Unknown error";
        return new KeyResponse
        {
            KeyState = KeyState.Error,
            SteamName = "",
            SteamId = 0
        };
    }

    public async Task<KeyResponse> ValidateSteam(string activationKeyText)
    {
        const string baseURL = "https://backend.example/api/";

        ulong steamId = 0;
        // Both catch blocks copy the exception's message and attach the exception, so callers can
        // tell Steam client failures apart by the type of LoginException.
        try
        {
            steamId = SteamBridge.GetSteamId();
        }
        catch (SteamClientException ex)
        {
            ValidationErrorMessage = ex.Message;

            return new KeyResponse
            {
                KeyState = KeyState.Error,
                SteamName = string.Empty,
                SteamId = 0,
                LoginException = ex
            };
        }
        catch (Exception ex)
        {
            ValidationErrorMessage = ex.Message;

            return new KeyResponse
            {
                KeyState = KeyState.Error,
                SteamName = string.Empty,
                SteamId = 0,
                LoginException = ex
            };
        }

        string? steamName = null;
        try
        {
            if (string.IsNullOrWhiteSpace(activationKeyText) || !Guid.TryParse(activationKeyText, out var key))
            {
                ValidationErrorMessage = "Invalid Activation Key";
                return new KeyResponse
                {
                    KeyState = KeyState.Error,
                    SteamName = steamName,
                    SteamId = steamId
                };
            }

            // A Steam id must print as exactly 17 decimal digits. A bridge result of 0 prints as
            // one digit and is rejected here, before any request is sent.
            if (steamId.ToString().Length != 17)
            {
                ValidationErrorMessage = "Invalid Steam ID";
                return new KeyResponse
                {
                    KeyState = KeyState.Error,
                    SteamName = steamName,
                    SteamId = steamId
                };
            }

            var request = new SteamLoginRequest
            {
                Key = key,
                SteamId = steamId,
                AppName = AppType
            };
            var client = new RestClient(baseURL);
            var req = new RestRequest("SteamAuth", Method.Post)
                .AddJsonBody(request, "application/json");
            var response = await client.ExecuteAsync(req).ConfigureAwait(false);

            // A 202 reply is reported as NotActivated together with the account's profile name.
            // The profile page for this id is requested with redirects turned off, so the response
            // carries a Location header instead of the followed page.
            if (response.StatusCode == HttpStatusCode.Accepted)
            {
                using var _handler = new HttpClientHandler
                {
                    AllowAutoRedirect = false,
                    AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
                };
                using HttpClient _httpClient = new(_handler);

                var _request = new HttpRequestMessage
                {
                    RequestUri = new Uri($"https://steamcommunity.com/profiles/{steamId}"),
                    Method = HttpMethod.Get
                };

                var _responseMessage = await _httpClient.SendAsync(_request);
                Uri? resolvedUri = _responseMessage.Headers.Location;

                // The name is the last path segment of the redirect target with slashes trimmed,
                // so a segment example/ gives example. With no redirect, Location is null and
                // steamName stays null.
                steamName = resolvedUri?.Segments?.Last()?.Trim('/');

                return new KeyResponse
                {
                    KeyState = KeyState.NotActivated,
                    SteamName = steamName,
                    SteamId = steamId
                };
            }
            else if (response.StatusCode == HttpStatusCode.OK)
            {
                // Same Features parsing as the machine path. steamName is still null here because
                // only the 202 branch looks it up.
                Enum.TryParse(response.Content, true, out Features features);
                Features = features;

                if (SaveLoginFile)
                    key.SaveLoginFile(AppName);

                return new KeyResponse
                {
                    KeyState = KeyState.Valid,
                    SteamName = steamName,
                    SteamId = steamId
                };
            }

            // For other statuses, a body naming a KeyState picks the message; a body that does not
            // parse leaves ValidationErrorMessage untouched. Either way the result is Error.
            if (Enum.TryParse<KeyState>(response.Content, true, out var state))
                ValidationErrorMessage = state switch
                {
                    KeyState.Expired => "Activation Key expired!",
                    KeyState.ActivationLimitReached => "Activation Key reached activation limit!",
                    KeyState.Error => "Unknown error during Activation Key check! Not logged on to steam?",
                    _ => "Unknown error during Activation Key check!",
                };

            return new KeyResponse
            {
                KeyState = KeyState.Error,
                SteamName = steamName,
                SteamId = steamId
            };
        }
        catch (Exception ex)
        {
            // Any exception from the request or the profile lookup returns Error with the
            // exception attached. SteamName and SteamId keep their defaults, and
            // ValidationErrorMessage is not changed.
            return new KeyResponse
            {
                KeyState = KeyState.Error,
                LoginException = ex
            };
        }
    }
}
