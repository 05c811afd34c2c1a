using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep static singletons (BattleSystem.instance and others), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts in a fresh world of the stand-in: no objects, time 0, a new PlayerPrefs folder.
public abstract class TestBase : IDisposable
{
    protected TestBase() { Host.Reset(); }

    public void Dispose() { Host.Reset(); }

    protected static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    // Scripts' exceptions are logged and the frame goes on; none may have been.
    protected static void NoErrors() => Assert.DoesNotContain(Host.Log, l => l.Contains("Exception:"));

    // A private serialized field as the scene's inspector sets it.
    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    // A button whose click runs the action, as the scene's inspector wires it.
    protected static Button ButtonTo(UnityEngine.Events.UnityAction action)
    {
        var button = Make<Button>("button");
        button.onClick.AddListener(action);
        return button;
    }
}
