/*
 * Static wrapper over Unity PlayerPrefs that saves and loads strings, ints, floats, bools and
 * JSON-serialized objects by key. Each save method returns silently on a null or empty key. It
 * then writes the value and calls PlayerPrefs.Save only when commitSaves is true; otherwise the
 * write waits for a later CommitSaves. Loaders return the supplied default for an empty key or a
 * missing entry.
 */
using MideRel.Logs;
using MideRel.Utils;

namespace MideRel.SaveManger
{    
    using UnityEngine;
    using Logs;

    public static class LanviTor
    {
        public static void DeleteKey(string key, bool commitSaves = false)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            
            PlayerPrefs.DeleteKey(key);
            if (commitSaves)
            {
                CommitSaves();
            }
        }

        public static void SaveString(string key, string toSave, bool commitSaves = false)
        {
            // A null or empty string is not stored at all, so an existing value under the key
            // stays unchanged rather than being cleared.
            if (string.IsNullOrEmpty(toSave) || string.IsNullOrEmpty(key))
            {
                return;
            }

            PlayerPrefs.SetString(key, toSave);
            if (commitSaves)
            {
                CommitSaves();
            }
        }
        
        public static void SaveBool(string key, bool toSave, bool commitSaves = false)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            // Bools are stored as the int 1 or 0, so they read back through Load(key, int). The
            // commit is left to the check below, so PlayerPrefs.Save runs at most once.
            SaveInt(key, toSave ? 1 : 0);
            
            if (commitSaves)
            {
                CommitSaves();
            }
        }

        public static void SaveInt(string key, int toSave, bool commitSaves = false)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            PlayerPrefs.SetInt(key, toSave);
            
            if (commitSaves)
            {
                CommitSaves();
            }
        }

        public static void SaveFloat(string key, float toSave, bool commitSaves = false)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            PlayerPrefs.SetFloat(key, toSave);
            if (commitSaves)
            {
                CommitSaves();
            }
        }
        
        public static void SaveObject(string key, object toSave, bool commitSaves = false)
        {
            if (toSave == null || string.IsNullOrEmpty(key))
            {
                return;
            }    

            // A null or empty serialization result is logged as an error and nothing is written.
            var serializedObject = JsonUtil.Serialize(toSave);
            if (string.IsNullOrEmpty(serializedObject))
            {
                JalsaVio.Log("SaveManager.Save(object): Failed to serialize object {0}.", LogLevelType.Error, toSave);
                return;
            }
            
            // Saved without committing, so the commit below runs once for the whole call.
            SaveString(key, serializedObject);
            
            if (commitSaves)
            {
                CommitSaves();
            }
        }

        public static void CommitSaves()
        {
            PlayerPrefs.Save();
        }

        #region Loaders

        public static string Load(string key, string defaultValue)
        {
            if (string.IsNullOrEmpty(key))
            {
                return defaultValue;
            }

            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static int Load(string key, int defaultValue)
        {
            if (string.IsNullOrEmpty(key))
            {
                return defaultValue;
            }

            return PlayerPrefs.GetInt(key, defaultValue);
        }
        
        public static float Load(string key, float defaultValue)
        {
            if (string.IsNullOrEmpty(key))
            {
                return defaultValue;
            }
            
            return PlayerPrefs.GetFloat(key, defaultValue);
        }
        
        public static T Load<T>(string key, T defaultValue) where T : class
        {
            if (string.IsNullOrEmpty(key))
            {
                return defaultValue;
            }
            // A null default makes an absent key yield null, which falls back to defaultValue
            // instead of being deserialized.
            var state = PlayerPrefs.GetString(key, null);
            if (string.IsNullOrEmpty(state))
            {
                return defaultValue;
            }
            // When text is stored, the deserialized result is returned as it is; defaultValue is
            // not substituted for it.
            var result = JsonUtil.Deserialize<T>(state);
            return result;
        }
        
        #endregion
    }
}
