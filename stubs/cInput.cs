// Stand-in for the cInput input-manager asset, which can't be had here: named bindings over the engine's Input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Binding names: a KeyCode name, or half of an axis read with Input.GetAxis ("Mouse X+" is the
/// positive half of "Mouse X").
/// </summary>
public static class Keys
{
    public const string MouseLeft = "Mouse X-", MouseRight = "Mouse X+", MouseUp = "Mouse Y+", MouseDown = "Mouse Y-";
    public const string Joy1Axis1Negative = "Joy1 Axis 1-", Joy1Axis1Positive = "Joy1 Axis 1+";
    public const string Joy1Axis2Negative = "Joy1 Axis 2-", Joy1Axis2Positive = "Joy1 Axis 2+";
    public const string Joy1Axis3Negative = "Joy1 Axis 3-", Joy1Axis3Positive = "Joy1 Axis 3+";
    public const string Joy1Axis4Negative = "Joy1 Axis 4-", Joy1Axis4Positive = "Joy1 Axis 4+";
    public const string Mouse0 = "Mouse0", Mouse1 = "Mouse1";
    public const string Joystick1Button0 = "Joystick1Button0", Joystick1Button1 = "Joystick1Button1", Joystick1Button2 = "Joystick1Button2";
    public const string Joystick1Button3 = "Joystick1Button3", Joystick1Button4 = "Joystick1Button4", Joystick1Button5 = "Joystick1Button5";
    public const string Joystick1Button6 = "Joystick1Button6";
    public const string W = "W", S = "S", A = "A", D = "D", Q = "Q", E = "E", R = "R", T = "T", Tab = "Tab";
}

public static class cInput
{
    class Entry { public string name; public string[] keys, first; }

    static readonly List<Entry> entries = new List<Entry>();
    static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
    static int scanEntry, scanSlot;

    public static bool scanning { get; private set; }
    public static int length { get { return entries.Count; } }

    /// <summary>Setting a name again rebinds it in place.</summary>
    public static void SetKey(string name, string primary, string secondary = "")
    {
        Entry e = entries.FirstOrDefault(x => x.name == name);
        if (e == null) entries.Add(e = new Entry { name = name, first = new[] { primary, secondary } });
        e.keys = new[] { primary, secondary };
    }

    public static void SetAxis(string name, string negative, string positive) { axes[name] = new[] { negative, positive }; }

    static Entry Find(string name) { return entries.FirstOrDefault(x => x.name == name); }

    static float Value(string binding)
    {
        if (string.IsNullOrEmpty(binding)) return 0f;
        char last = binding[binding.Length - 1];
        if (last == '+' || last == '-')
        {
            float v = Input.GetAxis(binding.Substring(0, binding.Length - 1));
            return Mathf.Max(0f, last == '+' ? v : -v);
        }
        KeyCode k;
        return Enum.TryParse(binding, out k) && Input.GetKey(k) ? 1f : 0f;
    }

    static bool Any(string name, Func<KeyCode, bool> test)
    {
        Entry e = Find(name);
        if (e == null) return false;
        foreach (string b in e.keys) { KeyCode k; if (Enum.TryParse(b, out k) && test(k)) return true; }
        return false;
    }

    public static bool GetKey(string name) { Entry e = Find(name); return e != null && e.keys.Any(b => Value(b) > 0f); }
    public static bool GetKeyDown(string name) { return Any(name, Input.GetKeyDown); }
    public static bool GetKeyUp(string name) { return Any(name, Input.GetKeyUp); }
    public static bool GetButton(string name) { return GetKey(name); }
    public static bool GetButtonDown(string name) { return GetKeyDown(name); }
    public static bool GetButtonUp(string name) { return GetKeyUp(name); }

    /// <summary>The positive binding's value less the negative one's.</summary>
    public static float GetAxis(string name)
    {
        string[] pair;
        if (!axes.TryGetValue(name, out pair)) return 0f;
        // A key keeps the axis up on the frame it is released, as cInput's axes ease back to 0.
        Func<string, float> strength = n => { Entry e = Find(n); return e == null ? 0f : Math.Max(e.keys.Max(Value), GetKeyUp(n) ? 1f : 0f); };
        return strength(pair[1]) - strength(pair[0]);
    }

    public static string GetText(int index) { return entries[index].name; }
    public static string GetText(int index, int slot) { return entries[index].keys[slot - 1]; }

    /// <summary>The next key that goes down becomes binding slot (1 or 2) of entry index.</summary>
    public static void ChangeKey(int index, int slot)
    {
        scanEntry = index;
        scanSlot = slot;
        if (!scanning) new GameObject("cInput").AddComponent<Scanner>();
        scanning = true;
    }

    public static void ResetInputs()
    {
        foreach (Entry e in entries) e.keys = (string[])e.first.Clone();
    }

    class Scanner : MonoBehaviour
    {
        void Update()
        {
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
            {
                if (k == KeyCode.None || !Input.GetKeyDown(k)) continue;
                entries[scanEntry].keys[scanSlot - 1] = k.ToString();
                scanning = false;
                Destroy(gameObject);
                return;
            }
        }
    }
}
