using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Defines the insets for UniWebView when it's shown. You can use this class to indicate the edge of the web view.
/// </summary>
[System.Serializable]
public class UniWebViewEdgeInsets
{
    /// <summary>
    /// The top inset for the web view.
    /// </summary>
	public int top;
    /// <summary>
    /// The left inset for the web view.
    /// </summary>
	public int left;
    /// <summary>
    /// The bottom inset for the web view.
    /// </summary>
	public int bottom;
    /// <summary>
    /// The right inset for the web view.
    /// </summary>
	public int right;

    /// <summary>
    /// Initialize a new instance of `UniWebViewEdgeInsets`. You can use this insets to specify edges for the showing web view.
    /// </summary>
    /// <param name="aTop">Top inset to use when showing the web view.</param>
    /// <param name="aLeft">Left inset to use when showing the web view.</param>
    /// <param name="aBottom">Bottom inset to use when showing the web view.</param>
    /// <param name="aRight">Right inset to use when showing the web view.</param>
	public UniWebViewEdgeInsets(int aTop,int aLeft,int aBottom,int aRight) {
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}

    /// <summary>
    /// == operator over UniWebViewEdgeInsets. Indicates whether two insets are equal.
    /// </summary>
    /// <param name="inset1">First edge insets to comopare.</param>
    /// <param name="inset2">Second edge insets to comopare.</param>
    /// <returns>Returns true if they have the same value.</returns>
	public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2){
		return Equals (inset1, inset2);
	}

    /// <summary>
    /// != operator over UniWebViewEdgeInsets. Indicates whether two insets are not equal.
    /// </summary>
    /// <param name="inset1">First edge insets to comopare.</param>
    /// <param name="inset2">Second edge insets to comopare.</param>
    /// <returns>Returns true if they are not equal.</returns>
	public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2){
		return !Equals (inset1, inset2);
	}

    /// <summary>
    /// Calculates the hash code for current insets.
    /// </summary>
    /// <returns>Hash code for current insets.</returns>
	public override int GetHashCode ()
	{
		return (top + left + bottom + right).GetHashCode ();
	}

    /// <summary>
    /// Returns if a specified object equals to current edge insets.
    /// </summary>
    /// <param name="obj">An object to compare to the current edge insets.</param>
    /// <returns>True if the specified object equals to current edge insets. Otherwise, False.</returns>
    public override bool Equals(object obj)
    {
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }
        UniWebViewEdgeInsets other = (UniWebViewEdgeInsets)obj;
        // Return true if the fields match:
        return (top == other.top) && (left == other.left) && (bottom == other.bottom) && (right == other.right);
    }
}

/// <summary>
/// Represents a structrue for a message (call-back URL) from web view.
/// </summary>
public struct UniWebViewMessage
{
    /// <summary>
    /// Raw message before parsed.
    /// </summary>
    public string rawMessage { get; private set; }
    /// <summary>
    /// Scheme of the message.
    /// </summary>
    public string scheme { get; private set; }
    /// <summary>
    /// Path of the message.
    /// </summary>
    public string path { get; private set; }
    /// <summary>
    /// Arguments of the message.
    /// </summary>
    public Dictionary<string, string> args { get; private set; }

    /// <summary>
    /// Initialize a UniWebViewMessage with a specified raw message.
    /// </summary>
    /// <param name="rawMessage">Raw message. The message should have a form in "scheme://path?key1=value1&amp;key2=value2".</param>
    public UniWebViewMessage(string rawMessage) : this()
    {
        this.rawMessage = rawMessage;
        string[] splitByScheme = rawMessage.Split(new string[] { "://" }, 2, StringSplitOptions.None);
        if (splitByScheme.Length >= 2) {
            this.scheme = splitByScheme[0];

            string messageBody = string.Empty;
            for (int i = 1; i < splitByScheme.Length; i++) {
                messageBody += splitByScheme[i];
            }
            string[] splitByPath = messageBody.Split(new char[] { '?' });
            this.path = splitByPath[0];
            this.args = new Dictionary<string, string>();

            if (splitByPath.Length > 1) {
                foreach (string pair in splitByPath[1].Split(new char[] { '&' })) {
                    string[] keyValue = pair.Split(new char[] { '=' }, 2);
                    if (keyValue.Length > 1) {
                        this.args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
                    }
                }
            }
        } else {
            Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
}
