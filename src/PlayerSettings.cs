/*
 * Walking and flying speeds, held in GameController.playerSettings.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSettings
{
    public float velocidadAndando = 6.0f;
    public float velocidadVolando = 1f;
}
