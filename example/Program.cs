// The example host: it does the engine's part. It builds the scenes, loads "Menu", then reads
// typed commands and prints the screen after each one; at the end of input it quits as the
// engine does.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Build("Menu");
        Engine.Frame();
        PrintScreen();
        string line;
        while (!Engine.hasQuit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Run(line.Trim());
            PrintScreen();
        }
        if (!Engine.hasQuit)
        {
            Application.Quit();
            Engine.Frame();
        }
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>One typed command: wait, axis, mouse, or OBJECT METHOD [ARG] as a button's click.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words[0] == "wait") { Engine.Run(Number(words[1])); return; }
            if (words[0] == "axis") { Input.SetAxis(words[1], Number(words[2])); return; }
            if (words[0] == "mouse")
            {
                if (words[1] == "up") Input.SetMouse(false, Input.mousePosition);
                else Input.SetMouse(true, new Vector3(Number(words[1]), Number(words[2]), 0));
                return;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("usage: wait SECONDS | axis NAME VALUE | mouse X Y | mouse up | OBJECT METHOD [ARG]");
            return;
        }
        Click(words);
    }

    static void Click(string[] words)
    {
        Engine.StartScripts();
        bool hasArg = words.Length >= 3 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        int methodAt = words.Length - (hasArg ? 2 : 1);
        string objectName = string.Join(" ", words.Take(methodAt)), methodName = words[Math.Max(methodAt, 0)];
        GameObject go = methodAt > 0 ? GameObject.Find(objectName) : null;
        if (go == null) { Console.WriteLine("no active object named " + objectName); return; }
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
            if (method == null || method.GetParameters().Length != (hasArg ? 1 : 0)) continue;
            object[] args = hasArg ? new[] { Convert.ChangeType(Number(words[^1]), method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : null;
            try { method.Invoke(script, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return;
        }
        Console.WriteLine("no method " + methodName + " on " + objectName);
    }

    /// <summary>The scene's name, each active Text, each enabled Image (and a scaled bar's fill).</summary>
    public static void PrintScreen()
    {
        Engine.StartScripts();
        Console.WriteLine("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ==");
        foreach (Graphic g in UnityEngine.Object.FindObjectsOfType<Graphic>().Where(g => g.enabled))
        {
            if (g is Text t)
                Console.WriteLine("  " + t.name + ": " + t.text.Replace("\n", " / ") + (t.color.Equals(Color.white) ? "" : "  " + t.color));
            else if (g is Image i)
            {
                float fill = i.rectTransform.localScale.y;
                Console.WriteLine("  [" + i.name + "] " + (i.sprite != null ? i.sprite.name : "") + (fill != 1 ? "  fill " + fill.ToString("0.000", CultureInfo.InvariantCulture) : ""));
            }
        }
        GameObject player = GameObject.Find("Player"), view = GameObject.Find("VR_System");
        if (player != null) Console.WriteLine("  player at " + player.transform.position + ", view yaw " + view.transform.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture) + " pitch " + view.transform.eulerAngles.x.ToString("0", CultureInfo.InvariantCulture));
        foreach (string pack in new[] { "Enemigos", "ItemPack" })
        {
            GameObject go = GameObject.Find(pack);
            if (go != null) Console.WriteLine("  " + pack + ": " + string.Join(", ", go.transform.Cast<Transform>().Select(t => t.name + " " + t.position)));
        }
        if (Engine.sceneName == "Menu" && Scenes.mixer != null)
        {
            Animator anim = GameObject.Find("Camara").GetComponent<Animator>();
            Console.WriteLine("  camera: " + anim.stateLengths.Keys.Append(anim.defaultState).First(s => anim.GetCurrentAnimatorStateInfo(0).IsName(s)));
            Scenes.mixer.GetFloat("MusicVolumen", out float music);
            Scenes.mixer.GetFloat("SFXVolumen", out float sfx);
            Console.WriteLine("  mixer: MusicVolumen " + music + " dB, SFXVolumen " + sfx + " dB");
        }
    }
}
