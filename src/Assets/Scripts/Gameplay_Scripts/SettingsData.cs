/*
 * Serializable holder for music and sound volumes and a chat setting.
 */
using System;

[Serializable]
public class SettingsData
{
    public float musicVolume;
    public float soundVolume;
    public int multiPlayerChat;
}
