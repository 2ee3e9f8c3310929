/*
 * Options and progress, saved as JSON to savedata.dat by GameController.
 */
using UnityEngine;

[System.Serializable]
public class SavingData
{
    public bool OpcionVROn = true;
    public bool OpcionMusicOn = true;
    public bool OpcionSFXOn = true;
    public bool OpcionJoystick = false;

    public int levels = 1;
    public int record = 0;
}
