// Stand-in for Unity's bridge to Android's Java classes, with no device behind it: a Java object
// keeps the calls made on it, and an activity prints the intent that it is asked to start.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;
        readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className) => this.className = className;

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity")
                Console.WriteLine("[android] " + className + " starts " + args[0]);
        }

        // Like the intent's setters, returns the object itself.
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            return (ReturnType)(object)this;
        }

        public override string ToString() => className + " " + string.Join(" ", calls);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, object> statics = new Dictionary<string, object>
        {
            ["android.content.Intent.ACTION_SEND"] = "android.intent.action.SEND",
            ["android.content.Intent.EXTRA_SUBJECT"] = "android.intent.extra.SUBJECT",
            ["android.content.Intent.EXTRA_TEXT"] = "android.intent.extra.TEXT",
            ["com.unity3d.player.UnityPlayer.currentActivity"] = new AndroidJavaObject("android.app.Activity"),
        };

        public AndroidJavaClass(string className) : base(className)
        {
        }

        public FieldType GetStatic<FieldType>(string fieldName) => (FieldType)statics[className + "." + fieldName];
    }
}
