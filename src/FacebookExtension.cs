/*
 * Serializable app profile extension carrying two public string settings, both null until
 * assigned.
 */
using Hive;
using System;

[System.Serializable]
public sealed class FacebookExtension : AppProfileExtension
{
	public string AppId;
	public string AppName;
}
