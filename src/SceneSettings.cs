/*
 * Per-scene enemy pacing, count, speed and gravity. The enemies scale movement by
 * velocidadEnemigos.
 */
using UnityEngine;

[System.Serializable]
public class SceneSettings
{

    public float pausaEntreEnemigos = 1;
        
    public int cantidadEnemigos = 20;

    public float velocidadEnemigos = 20.0f;

    public float gravedad = 1f;

}
