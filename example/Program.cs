// The start: builds the scene, then plays it one input line at a time (see README.md), printing every
// Debug line as it comes and every UI text that changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
    const float Step = 0.25f; // the frames each line runs, as long as a key is held
    static readonly Dictionary<Text, string> shown = new();

    static void Main()
    {
        Host.OnLog = Console.WriteLine;
        GameScene.Build();
        Host.Run(Step);
        PrintTexts();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            Console.WriteLine("> " + string.Join(' ', w));
            try { Do(w); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("? " + e.Message); }
            PrintTexts();
        }
    }

    static void Do(string[] w)
    {
        switch (w[0])
        {
            case "wait": Host.Run(Num(w[1])); return;
            case "click": Click(w[1]); break;
            case "send":
                var go = Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == w[1]);
                if (go == null) Console.WriteLine("no active object " + w[1]);
                else go.SendMessage(w[2]);
                break;
            default:
                object value = w.Length == 1 ? null : w.Length == 2 ? Num(w[1]) : new Vector2(Num(w[1]), Num(w[2]));
                Host.Press(w[0], value);
                Host.Run(Step);
                Host.Release(w[0]);
                return;
        }
        Host.Run(Step);
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Click(string name)
    {
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
        if (button == null) { Console.WriteLine("no active button " + name); return; }
        if (!button.interactable) { Console.WriteLine(name + " is not interactable"); return; }
        // As Unity does, an exception in a listener is logged and the game goes on.
        try { button.onClick.Invoke(); }
        catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
    }

    static void PrintTexts()
    {
        foreach (var t in Object.FindObjectsOfType<Text>())
        {
            bool seen = shown.TryGetValue(t, out var old);
            if (seen && old == t.text || !seen && t.text == "") { shown[t] = t.text; continue; }
            shown[t] = t.text;
            Console.WriteLine(t.gameObject.name + ": " + t.text);
        }
    }
}
