#region using

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
/// Message parsed from a url sent by the web view
/// </summary>
public struct UniWebViewMessage
{
    /// <summary>
    /// Parses scheme, path and arguments from the raw url
    /// </summary>
    /// <param name="rawMessage">raw url from the web view</param>
    public UniWebViewMessage(string rawMessage) : this()
    {
        this.rawMessage = rawMessage;
        string[] schemeParts = rawMessage.Split(new string[] {"://"}, StringSplitOptions.None);
        if (schemeParts.Length >= 2)
        {
            scheme = schemeParts[0];
            string pathAndQuery = string.Empty;
            for (int i = 1; i < schemeParts.Length; i++)
            {
                // Any later parts are joined back without their "://" separator.
                pathAndQuery += schemeParts[i];
            }
            string[] pathParts = pathAndQuery.Split('?');
            path = pathParts[0].TrimEnd('/');
            args = new Dictionary<string, string>();
            if (pathParts.Length > 1)
            {
                foreach (string pair in pathParts[1].Split('&'))
                {
                    // Pairs without "=" are skipped, a value containing a further "=" keeps only
                    // the text before it, and a repeated key keeps its last value.
                    string[] keyValue = pair.Split('=');
                    if (keyValue.Length > 1)
                    {
                        args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }

    public string rawMessage { get; private set; }

    public string scheme { get; private set; }

    public string path { get; private set; }

    public Dictionary<string, string> args { get; private set; }
}
