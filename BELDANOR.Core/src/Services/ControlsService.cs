using System;
using System.IO;
using BELDANOR.Core.Helpers;
using BELDANOR.Core.Types;

namespace BELDANOR.Core.Services
{
    /// <summary>
    /// key binds
    /// </summary>
    public sealed class ControlsService
    {
        /// <summary>
        /// when actions not found this will be called
        /// passing a string which the action type that is not found
        /// </summary>
        public event Action<string> Error;

        private ACCControls? _config;

        public ControlsService()
        {
            // Error is raised here before any caller can subscribe, so a missing file at
            // construction reaches no handler.
            _config = LoadACCControlJson();
        }

        /// <summary>
        /// find the controls.json and load it
        /// return null if no controls.json is found
        /// </summary>
        private ACCControls? LoadACCControlJson()
        {
            var accControlPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                "Assetto Corsa Competizione/Config/controls.json"
            );

            var accControl = Json.Load<ACCControls>(accControlPath);

            if (accControl == null)
            {
                Error?.Invoke("Please complete the Acc Keyboard Binds");
                return accControl;
            }

            return accControl;
        }
        /// <summary>
        /// usage: 
        /// 
        /// ControlsService.FindKeyboardKey("__ACTION_YOUR_PREFERED_STRING__");
        /// 
        /// find the action in raceCommandControlList for the string
        /// returns a string
        /// </summary>
        public string FindKeyboardKey(string actionType)
        {
            // Reloads controls.json on every lookup, so binds changed in the game apply without
            // restarting.
            _config = LoadACCControlJson();
            // "NULL" is the not-found result, so callers must compare against that string, not
            // null. A key bound as the literal text "NULL" also reads as not found and raises
            // Error.
            var key = "NULL";

            if (_config == null)
                return key;

            foreach (var x in _config.keyboardSettings.raceCommandButtonList)
            {
                if (x.actionType != actionType) continue;
                key = x.key.key;
                break;
            }

            if (key != "NULL")
                return key;

            Error?.Invoke($"{actionType} was not returned!");
            return key;
        }
        
        public Key1? FindKeyboardKey<T>(string actionType)
        {
            _config = LoadACCControlJson();
            // When nothing is found, this returns a Key1 whose key is "NULL", never null itself.
            var key = new Key1 { key = "NULL" };
            if (_config is null)
            {
                key.key = "NULL";
                return key;
            }
            
            foreach (var x in _config.keyboardSettings.raceCommandButtonList)
            {
                if (x.actionType != actionType) continue;
                key = x.key;
                break;
            }
            
            if (key.key != "NULL")
                return key;

            Error?.Invoke($"{actionType} was not returned!");
            return key;
        }
    
    }


}
