// Stand-in for PlayMaker's variables (HutongGames.PlayMaker): named values that actions share by
// reference, their implicit conversions, and the global variables (FsmVariables.GlobalVariables).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public abstract class NamedVariable
    {
        public string Name = "";

        public abstract object RawValue { get; set; }

        public override string ToString()
        {
            return RawValue?.ToString() ?? "None";
        }
    }

    [Serializable]
    public class FsmFloat : NamedVariable
    {
        public float Value;
        public FsmFloat() { }
        public FsmFloat(string name) { Name = name; }
        public override object RawValue { get => Value; set => Value = Convert.ToSingle(value); }
        public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
    }

    [Serializable]
    public class FsmInt : NamedVariable
    {
        public int Value;
        public FsmInt() { }
        public FsmInt(string name) { Name = name; }
        public override object RawValue { get => Value; set => Value = Convert.ToInt32(value); }
        public static implicit operator FsmInt(int value) => new FsmInt { Value = value };
    }

    [Serializable]
    public class FsmBool : NamedVariable
    {
        public bool Value;
        public FsmBool() { }
        public FsmBool(string name) { Name = name; }
        public override object RawValue { get => Value; set => Value = Convert.ToBoolean(value); }
        public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
    }

    [Serializable]
    public class FsmString : NamedVariable
    {
        public string Value = "";
        public FsmString() { }
        public FsmString(string name) { Name = name; }
        public override object RawValue { get => Value; set => Value = value?.ToString() ?? ""; }
        public static implicit operator FsmString(string value) => new FsmString { Value = value };
    }

    [Serializable]
    public class FsmVector2 : NamedVariable
    {
        public Vector2 Value;
        public FsmVector2() { }
        public FsmVector2(string name) { Name = name; }
        public override object RawValue { get => Value; set => Value = (Vector2)value; }
        public static implicit operator FsmVector2(Vector2 value) => new FsmVector2 { Value = value };
    }

    [Serializable]
    public class FsmObject : NamedVariable
    {
        public Object Value;
        public FsmObject() { }
        public FsmObject(string name) { Name = name; }
        public override object RawValue { get => Value; set => Value = (Object)value; }
        public static implicit operator FsmObject(Object value) => new FsmObject { Value = value };
    }

    [Serializable]
    public class FsmTexture : FsmObject
    {
        public new Texture Value
        {
            get => base.Value as Texture;
            set => base.Value = value;
        }

        public FsmTexture() { }
        public FsmTexture(string name) : base(name) { }
        public static implicit operator FsmTexture(Texture value) => new FsmTexture { Value = value };
    }

    /// <summary>A set of named variables; GlobalVariables is the one every FSM shares.</summary>
    public class FsmVariables
    {
        private static FsmVariables globals = new FsmVariables();
        private readonly List<NamedVariable> variables = new List<NamedVariable>();

        static FsmVariables()
        {
            UnityHost.Resetting += () => globals = new FsmVariables();
        }

        public static FsmVariables GlobalVariables => globals;

        public IEnumerable<NamedVariable> All => variables;

        /// <summary>Declares a variable (as PlayMaker's globals window does); one of the same name is replaced.</summary>
        public T Add<T>(T variable) where T : NamedVariable
        {
            variables.RemoveAll(v => v.Name == variable.Name);
            variables.Add(variable);
            return variable;
        }

        public NamedVariable Find(string name)
        {
            return variables.FirstOrDefault(v => v.Name == name);
        }

        private T Find<T>(string name) where T : NamedVariable
        {
            return variables.OfType<T>().FirstOrDefault(v => v.Name == name);
        }

        public FsmString FindFsmString(string name) => Find<FsmString>(name);
        public FsmVector2 FindFsmVector2(string name) => Find<FsmVector2>(name);

        /// <summary>As PlayMaker: a missing variable gives a new one of that name that belongs to no set.</summary>
        public FsmBool GetFsmBool(string name) => Find<FsmBool>(name) ?? new FsmBool(name);
    }
}
