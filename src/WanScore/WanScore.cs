/*
 * Client for a web highscore service. WanScoreConfig holds the server address, game id and secret
 * key, and keeps a per-install unique id and screen name in PlayerPrefs. It builds GET requests
 * that WanScoreHelper sends as coroutines. Scores are fetched into LastLoadedEntries while
 * LoadInProgress is set, and each submission carries a SHA-512 hash of secret key, game hash,
 * unique id and score. A request is sent only when its returned IEnumerator is run with
 * StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System;
using UnityEngine;
using System.Text.RegularExpressions;

namespace WanScore
{
    internal static class WanScoreHelper
    {
        public static string SHA512(string input)
        {
            var hash = new System.Security.Cryptography.SHA512Managed();
            var hashBytes = hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));
            // Gives 128 lowercase hex characters, with BitConverter's dashes removed.
            return System.BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLower();
        }

        public static string GenerateUniqueId()
        {
            // Hashes the tick count and game time into a 128-character id.
            var unique_str = System.Environment.TickCount.ToString() + Time.time.ToString();
            return SHA512(unique_str);
        }

        public static string VerifyScore(int score, WanScoreConfig config)
        {
            // Concatenated without separators, so changing the order or any part changes the hash.
            var verifystr = config.SecretKey + config.GameHash + config.UniqueID + score.ToString();
            return SHA512(verifystr);
        }

        public static IEnumerator SendRequestCoroutine(string url, Dictionary<string, string> data, Action<string> doneAction, Action errorAction = null)
        {
            // Keys and values are percent-escaped and joined with '&', so {"a": "x y"} becomes
            // "a=x%20y". Empty data leaves a bare "?" on the URL.
            var parameters = string.Empty;
            foreach (var kv in data)
            {
                if (parameters != string.Empty) parameters += "&";
                parameters += Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value);
            }
            using var www = UnityEngine.Networking.UnityWebRequest.Get(url + "?" + parameters);
            www.chunkedTransfer = false;
            // Suspends until a response or failure arrives; the request is disposed when the
            // coroutine ends.
            yield return www.SendWebRequest();
            // On error errorAction runs in place of doneAction.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                errorAction?.Invoke();
            }
            else
            {
                doneAction?.Invoke(www.downloadHandler.text);
            }
        }

        public static string Base64Decode(string input)
        {
            // Invalid Base64 is logged and yields an empty string.
            try
            {
                var bytes = System.Convert.FromBase64String(input);
                return Encoding.UTF8.GetString(bytes);
            }
            catch (FormatException e)
            {
                Debug.LogError("Error parsing: " + input);
                Debug.LogException(e);
            }
            return string.Empty; // FormatException
        }

        public static string Base64Encode(string input)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(input);
            return System.Convert.ToBase64String(bytes);
        }

        static DateTime ParseDateTime( string input ) {
            var dt = DateTime.MinValue;
            // On failure TryParse writes DateTime.MinValue, the same as the initial value.
            DateTime.TryParse( input, out dt );
            return dt;
        }
        static int ParseInt( string input ) {
            var i = int.MinValue;
            // On failure TryParse writes 0, replacing the int.MinValue start, so an unreadable
            // score becomes 0.
            int.TryParse( input, out i );
            return i;
        }

        public static WanScoreEntry[] ParseEntries( string input ) {
            var list = new List<WanScoreEntry>();
            // One entry per line, each a space-separated list of Base64 fields: name, "true" for
            // the current player, timestamp, score, metadata.
            var rows = input.Split( new char[] { '\n' } );
            foreach ( var row in rows ) {
                var encoded = row.Split( new char[] { ' ' } );
                var decoded = encoded.Select( Base64Decode ).ToArray();
                // Lines with fewer than five fields, such as an empty trailing line, are skipped;
                // extra fields are ignored.
                if ( decoded.Length < 5 )
                    continue;
                var entry = new WanScoreEntry();
                entry.ScreenName = decoded[ 0 ];
                entry.IsThisPlayer = decoded[ 1 ] == "true";
                entry.Timestamp = ParseDateTime( decoded[ 2 ] );
                entry.Score = ParseInt( decoded[ 3 ] );
                entry.Metadata = decoded[ 4 ];
                list.Add( entry );
            }
            return list.ToArray();
        }
    }
    [CreateAssetMenu(fileName = "New WanScoreConfig", menuName = "WanScore/Config", order = 1)]
    public class WanScoreConfig : ScriptableObject
    {
        [SerializeField]
        private string _url;

        [SerializeField]
        private string gameId;

        [SerializeField]
        private string secretKey;

        [SerializeField]
        private bool debugRecievedData;

        /// <summary>
        /// Caches for the PlayerPrefs values, cleared in OnEnable.
        /// </summary>
        private string _uniqueId;
        private string _screenname;

        public bool LoadInProgress { get; private set; }

        public WanScoreEntry[] LastLoadedEntries { get; private set; }

        /// <summary>
        /// Requests identify the game by this hash rather than the raw id; it is recomputed on
        /// every read.
        /// </summary>
        public string GameHash { get { return WanScoreHelper.SHA512(gameId); } }

        public string SecretKey { get { return secretKey; } }

        /// <summary>
        /// Slashes and backslashes are trimmed from both ends, so appending "/submit.php" yields no
        /// doubled separator.
        /// </summary>
        private string URL { get { return _url.Trim('/', '\\'); } }

        private string SubmitURL { get { return URL + "/submit.php"; } }

        private string ScoresURL { get { return URL + "/scores.php"; } }

        /// <summary>
        /// Keys are prefixed with the game id, so configs with different ids keep separate stored
        /// ids and names.
        /// </summary>
        private string UniqueIDKey
        {
            get
            {
                return gameId + "_wanscore_uniqueid";
            }
        }

        private string ScreenNameKey
        {
            get
            {
                return gameId + "_wanscore_name";
            }
        }

        public string UniqueID
        {
            get
            {
                // Generated once and persisted, so the same id is reused across sessions until
                // UniqueID is set or SetRandomUniqueID runs.
                if (_uniqueId == null)
                {
                    if (!PlayerPrefs.HasKey(UniqueIDKey))
                    {
                        PlayerPrefs.SetString(UniqueIDKey, WanScoreHelper.GenerateUniqueId());
                    }
                    _uniqueId = PlayerPrefs.GetString(UniqueIDKey);
                }
                return _uniqueId;
            }
            set
            {
                PlayerPrefs.SetString(UniqueIDKey, value);
                _uniqueId = value;
            }
        }

        public string ScreenName
        {
            get
            {
                if (_screenname == null)
                {
                    if (!PlayerPrefs.HasKey(ScreenNameKey))
                    {
                        // A first-time player is stored as "Unnamed".
                        PlayerPrefs.SetString(ScreenNameKey, "Unnamed");
                    }
                    _screenname = PlayerPrefs.GetString(ScreenNameKey);
                }
                return _screenname;
            }
            set
            {
                // Only ASCII letters and digits survive, and the result is cut to 64 characters:
                // "a b-c 1" becomes "abc1". The cleaned value is what gets stored and submitted.
                Regex rgx = new Regex("[^a-zA-Z0-9]");
                value = rgx.Replace( value, string.Empty );
                if (value.Length > 64)
                {
                    value = value.Substring(0, 64);
                }
                PlayerPrefs.SetString(ScreenNameKey, value);
                _screenname = value;
            }
        }

        public void SetRandomUniqueID()
        {
            UniqueID = WanScoreHelper.GenerateUniqueId();
        }

        /// <summary>
        /// This is not an iterator, so the flag and request are set up when it is called, before
        /// StartCoroutine runs the returned coroutine.
        /// </summary>
        public IEnumerator ReloadScoresCoroutine()
        {
            // Set before the request; cleared when it is answered or fails.
            LoadInProgress = true;
            var request = new Dictionary<string, string>
            {
                { "unique_id", UniqueID },
                { "game", GameHash }
            };
            // The error callback also clears the flag, so a failed load ends the loading state
            // while the previous entries stay.
            return WanScoreHelper.SendRequestCoroutine(ScoresURL, request, OnRetrieveScores, () => LoadInProgress = false);
        }

        private void OnRetrieveScores(string input)
        {
            LoadInProgress = false;
            // Replaces the whole list on each successful response.
            LastLoadedEntries = WanScoreHelper.ParseEntries( input );
            if (debugRecievedData)
                Debug.Log("WanScore received data: " + input);
        }

        /// <summary>
        /// As with the reload, the warning and request are built when called. The reply is checked
        /// only in OnRetrieveSubmit, and a network error is just logged.
        /// </summary>
        public IEnumerator SubmitScoreCoroutine(int value, string metadata)
        {
            if (metadata.Length > 4096)
            {
                Debug.LogWarning("WanScore: submitted metadata was longer than 4096 characters and will be discarded by server...");
            }
            var request = new Dictionary<string, string>
            {
                { "verification", WanScoreHelper.VerifyScore(value, this) },
                { "unique_id", UniqueID },
                { "game", GameHash },
                { "name", ScreenName },
                { "score", value.ToString() },
                { "metadata", metadata }
            };
            return WanScoreHelper.SendRequestCoroutine(SubmitURL, request, OnRetrieveSubmit);
        }

        /// <summary>
        /// Any reply other than "ok" is logged as an error with its text; "ok" is logged only when
        /// debugRecievedData is set.
        /// </summary>
        private void OnRetrieveSubmit(string input)
        {
            if (debugRecievedData && input == "ok")
                Debug.Log("WanScore received data: " + input);
            else if (input != "ok")
                Debug.LogError("WanScore: " + input);
        }

        public static string Base64Encode(string input)
        {
            return WanScoreHelper.Base64Encode(input);
        }

        public static string Base64Decode(string input)
        {
            return WanScoreHelper.Base64Decode(input);
        }

        /// <summary>
        /// Runs when the asset loads, resetting runtime state so cached ids and names are reread
        /// from PlayerPrefs.
        /// </summary>
        void OnEnable()
        {
            LoadInProgress = false;
            LastLoadedEntries = new WanScoreEntry[] { };
            _uniqueId = null;
            _screenname = null;
        }

    }

    /// <summary>
    /// One parsed scoreboard row; only code in this assembly can set its fields.
    /// </summary>
    public class WanScoreEntry
    {
        public string ScreenName { get; internal set; }
        public bool IsThisPlayer { get; internal set; }
        public DateTime Timestamp { get; internal set; }
        public int Score { get; internal set; }
        public string Metadata { get; internal set; }
    }
}
