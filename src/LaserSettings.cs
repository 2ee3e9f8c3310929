/*
 * Per-level laser tuning arrays. The enemies index alcance by nivelGunBattery.
 */
using UnityEngine;

[System.Serializable]
public class LaserSettings
{
    public float[] pausaEntreDisparos;

    public float[] longitud;
    public float[] ancho;

    public float[] velocidad;

    public float[] alcance;
}
