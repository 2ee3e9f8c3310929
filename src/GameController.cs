/*
 * Keeps one persistent game manager across scene loads, holding points, lives, the gun level,
 * player and laser tuning, and the enemy prefabs. The first instance loads saved options and
 * progress on waking and writes them back on quit. Scenes are chosen from a numeric index,
 * optionally after an ad. Enemies are spawned by type name, and two coroutines switch VR on and
 * off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.VR;

[System.Serializable]
public class GameController : MonoBehaviour
{
    [Header("Opciones y menus")]
    public SavingData savingData;
    public int puntos = 0;
    /// <summary>
    /// The enemy scripts use this to index laserSettings.alcance, so it must stay below that
    /// array's length.
    /// </summary>
    public int nivelGunBattery = 0;
    public int EscenaActual = 0; 

    [Header("Configuración del Player")]
    public PlayerSettings playerSettings;

    [Header("Configuración del Laser")]
    public LaserSettings laserSettings;

    [Header("Variables del juego")]
    public int vidas = 3;
    public int vidaExtra = 1;
    /// <summary>
    /// Slot order must match InstanciaEnemigo: Asteroide 0, Pelos 1, Nave 2, Ovni 3, then otro2 to
    /// otro5 in slots 4 to 7.
    /// </summary>
    public GameObject[] Enemigos = new GameObject[8];
    
    public static GameController instancia = null;
    /// <summary>
    /// The first instance claims the static slot and survives scene changes, and only it calls
    /// loadData. A copy arriving with a later scene destroys itself, so instancia keeps pointing at
    /// the original.
    /// </summary>
    void Awake()
    {
        if (!instancia)
        {
            instancia = this;
            DontDestroyOnLoad(this);
            loadData();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnApplicationQuit()
    {
        saveData();
    }

    void Update()
    {

    }

    public void LoadNextScene()
    {
        // Only index 1 moves on, to 2. Any other value reloads the scene for the current index.
        if (EscenaActual == 1)
        {
            EscenaActual = 2;
        }
        ReloadScene();
    }
    public void ReloadScene()
    {
        // Indices 1–12 cycle through the four planets, so 5 and 9 reuse Planeta1 and 12 uses
        // Planeta4. 0 is the menu, and any other value loads nothing.
        if (EscenaActual == 0)
        {
            SceneManager.LoadScene("Menu");
        }
        if (EscenaActual == 1 || EscenaActual == 5 || EscenaActual == 9)
        {
            SceneManager.LoadScene("Planeta1");
        }
        if (EscenaActual == 2 || EscenaActual == 6 || EscenaActual == 10)
        {
            SceneManager.LoadScene("Planeta2");
        }
        if (EscenaActual == 3 || EscenaActual == 7 || EscenaActual == 11)
        {
            SceneManager.LoadScene("Planeta3");
        }
        if (EscenaActual == 4 || EscenaActual == 8 || EscenaActual == 12)
        {
            SceneManager.LoadScene("Planeta4");
        }
    }

    public IEnumerator LoadSceneAfterAds(string sceneName)
    {
        yield return new WaitUntil(() => UnityAds.viewed == true);
        SceneManager.LoadScene(sceneName);
    }
    public IEnumerator LoadSceneAfterAdsReward(string sceneName)
    {
        // Both flags are polled once per frame, first until the ad is viewed and then until it is
        // rewarded. If the reward never comes, the scene never loads.
        while (!UnityAds.viewed)
        {
            yield return new WaitForEndOfFrame();
        }
        while (!UnityAds.rewarded)
        {
            yield return new WaitForEndOfFrame();
        }
        SceneManager.LoadScene(sceneName);
    }

    public static void InstanciaEnemigo(string NombreEnemigo)
    {
        if (NombreEnemigo == TipoEnemigos.Todos.ToString())
        {
            Instantiate(instancia.Enemigos[UnityEngine.Random.Range (0,8)]);
        }
        else
        {
            if (NombreEnemigo == TipoEnemigos.Asteroide.ToString())
            {
                Instantiate(instancia.Enemigos[0]);
            }
            if (NombreEnemigo == TipoEnemigos.Pelos.ToString())
            {
                Instantiate(instancia.Enemigos[1]);
            }
            if (NombreEnemigo == TipoEnemigos.Nave.ToString())
            {
                Instantiate(instancia.Enemigos[2]);
            }
            if (NombreEnemigo == TipoEnemigos.Ovni.ToString())
            {
                Instantiate(instancia.Enemigos[3]);
            }
            if (NombreEnemigo == TipoEnemigos.otro2.ToString())
            {
                Instantiate(instancia.Enemigos[4]);
            }
            if (NombreEnemigo == TipoEnemigos.otro3.ToString())
            {
                Instantiate(instancia.Enemigos[5]);
            }
            if (NombreEnemigo == TipoEnemigos.otro4.ToString())
            {
                Instantiate(instancia.Enemigos[6]);
            }
            if (NombreEnemigo == TipoEnemigos.otro5.ToString())
            {
                Instantiate(instancia.Enemigos[7]);
            }
        }
    }

    public IEnumerator EnableVR()
    {
        // If another device is active, this loads the device at index 1 of the supported list,
        // then waits two frames so the switch can take effect before VR is enabled.
        if (VRSettings.loadedDeviceName != VRSettings.supportedDevices[1])
        {
            VRSettings.LoadDeviceByName(VRSettings.supportedDevices[1]);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }
        if (VRSettings.enabled == false)
        {
            VRSettings.enabled = true;
        }
        yield return new WaitForEndOfFrame();
    }
    public IEnumerator DisableVR()
    {
        if (VRSettings.loadedDeviceName != string.Empty)
        {
            VRSettings.LoadDeviceByName(VRSettings.supportedDevices[0]);
            yield return new WaitForEndOfFrame();
        }
        if (VRSettings.enabled == true)
        {
            VRSettings.enabled = false;
            yield return new WaitForEndOfFrame();
        }
        // With VR off, the camera's field of view is reset and then pinned to 60 degrees.
        Camera mainCam = GameObject.Find("Camara").GetComponent<Camera>();
        mainCam.ResetFieldOfView();
        mainCam.fieldOfView = 60;
        yield return new WaitForEndOfFrame();
    }

    public void saveData()
    {
        File.WriteAllText(Application.persistentDataPath + "/savedata.dat", JsonUtility.ToJson(savingData));
    }

    public void loadData()
    {
        if (File.Exists(Application.persistentDataPath + "/savedata.dat"))
        {
            SavingData loaded = null;
            try
            {
                // JsonUtility reports malformed text by throwing ArgumentException, which is
                // swallowed. In that case, as with a null result, the current savingData stays in
                // use.
                loaded = JsonUtility.FromJson<SavingData>(File.ReadAllText(Application.persistentDataPath + "/savedata.dat"));
            }
            catch (System.ArgumentException)
            {
            }
            if (loaded != null)
            {
                savingData = loaded;
            }
        }
    }

    
}
