using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Program
{
    /// <summary>
    /// `fsm <Action> field=value… [on=<object>]`: a one-state FSM on the object (FsmHost by default) runs the
    /// action; the events it sends and its finish are printed. `global <name> [value]` reads or sets a
    /// PlayMaker global variable (as the globals window does).
    /// </summary>
    static partial void RegisterFsmCommands()
    {
        Commands["fsm"] = words => RunFsm(words);
        Commands["global"] = words =>
        {
            NamedVariable v = FsmVariables.GlobalVariables.Find(words[0]) ?? throw new ArgumentException("No global variable " + words[0]);
            if (words.Length > 1)
            {
                v.RawValue = ParseValue(ValueType(v.GetType()), string.Join(" ", words.Skip(1)));
            }
            Console.WriteLine($"global {v.Name} = {v}");
        };
    }

    /// <summary>Builds and starts the FSM; returns it once its state has finished (or after 0.25 s of frames).</summary>
    public static Fsm RunFsm(string[] words)
    {
        Type type = typeof(GameDataManager).Assembly.GetTypes()
            .FirstOrDefault(t => t.Name == words[0] && typeof(FsmStateAction).IsAssignableFrom(t) && !t.IsAbstract)
            ?? throw new ArgumentException("No FSM action " + words[0]);
        var action = (FsmStateAction)Activator.CreateInstance(type);
        action.Reset();
        // As Unity's serializer, fields of serializable classes are never left empty.
        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.GetValue(action) == null && (typeof(NamedVariable).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(FsmOwnerDefault)))
            {
                f.SetValue(action, Activator.CreateInstance(f.FieldType));
            }
        }
        GameObject owner = null;
        foreach (string word in words.Skip(1))
        {
            int eq = word.IndexOf('=');
            if (eq < 0)
            {
                throw new ArgumentException("Expected field=value, got " + word);
            }
            string name = word.Substring(0, eq), value = word.Substring(eq + 1);
            if (name == "on")
            {
                owner = Find(value);
                continue;
            }
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public) ?? throw new ArgumentException($"{type.Name} has no field {name}");
            field.SetValue(action, ParseValue(field.FieldType, value));
        }
        owner ??= Find("FsmHost");

        // One FSM of this command per object: the one built before is removed.
        foreach (PlayMakerFSM old in owner.GetComponents<PlayMakerFSM>().Where(c => c.FsmName.StartsWith("fsm ")))
        {
            Object.DestroyImmediate(old);
        }
        var component = owner.AddComponent<PlayMakerFSM>();
        Fsm fsm = component.Fsm;
        fsm.Name = "fsm " + type.Name;
        fsm.States.Add(new FsmState("Run", action));
        string label = $"[{fsm.Name} on {owner.name}]";
        fsm.EventSent += e => Console.WriteLine($"{label} event {e.Name}");
        fsm.StateFinished += s => Console.WriteLine($"{label} finished");
        UnityHost.RunUntil(() => action.Finished, 0.25f, FrameTime);
        if (!action.Finished)
        {
            Console.WriteLine($"{label} running");
        }
        return fsm;
    }

    /// <summary>The type of an Fsm variable's Value.</summary>
    private static Type ValueType(Type variable)
    {
        return variable.GetProperty("Value", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)?.PropertyType
            ?? variable.GetField("Value").FieldType;
    }

    /// <summary>A field's value from a word: numbers, bools, enums, strings, Fsm* values (or @global), objects and events by name.</summary>
    private static object ParseValue(Type type, string value)
    {
        CultureInfo c = CultureInfo.InvariantCulture;
        if (type == typeof(string))
        {
            return value;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, value, true);
        }
        if (type.IsPrimitive)
        {
            return Convert.ChangeType(value, type, c);
        }
        if (type == typeof(Vector2))
        {
            string[] xy = value.Split(',');
            return new Vector2(float.Parse(xy[0], c), float.Parse(xy[1], c));
        }
        if (type == typeof(FsmEvent))
        {
            return FsmEvent.GetFsmEvent(value);
        }
        if (type == typeof(FsmOwnerDefault))
        {
            return value == "owner"
                ? new FsmOwnerDefault()
                : new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = value == "none" ? null : Find(value) };
        }
        if (typeof(NamedVariable).IsAssignableFrom(type))
        {
            if (value.StartsWith("@"))
            {
                // Bound to the global variable itself, as an action field set to a variable shares it.
                NamedVariable global = FsmVariables.GlobalVariables.Find(value.Substring(1));
                return type.IsInstanceOfType(global) ? global : throw new ArgumentException($"No global {type.Name} {value.Substring(1)}");
            }
            var v = (NamedVariable)Activator.CreateInstance(type);
            v.RawValue = ParseValue(ValueType(type), value);
            return v;
        }
        if (typeof(Object).IsAssignableFrom(type))
        {
            if (value == "none")
            {
                return null;
            }
            if (UnityHost.Assets.TryGetValue(value, out Object asset) && type.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = Find(value);
            return type == typeof(GameObject) ? go : (object)go.GetComponent(type) ?? throw new ArgumentException($"{value} has no {type.Name}");
        }
        throw new ArgumentException("Cannot set a field of type " + type.Name);
    }
}
