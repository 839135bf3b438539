// Stand-in for the game's server (player registration): registers each player unless a test's own call sets it to answer a server error.
using System;
using System.Collections.Generic;

namespace Sniper.Server
{
    public static class GameServer
    {
        /// <summary>The players registered: id and name.</summary>
        public static readonly Dictionary<string, string> Players = new Dictionary<string, string>();

        /// <summary>Set by a test: every call answers a server error.</summary>
        public static bool ServerError;

        internal static void Reset()
        {
            Players.Clear();
            ServerError = false;
        }

        /// <summary>Answers (success, serverError).</summary>
        public static void RegisterPlayer(string id, string name, Action<bool, bool> callback)
        {
            if (!ServerError) Players[id] = name;
            UnityEngine.Debug.Log("GameServer: register " + name + (ServerError ? ": server error" : ""));
            callback(!ServerError, ServerError);
        }
    }
}
