// Stand-in for the Android native plug-in's SA.Common.Pattern.Singleton: its object is made on first use and kept across levels.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;
        readonly List<Action> answers = new List<Action>();

        public static T Instance
        {
            get
            {
                if (!instance)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }

        /// <summary>The device's answer to a call comes on a later frame, never inside the call.</summary>
        protected void Answer(Action answer) => answers.Add(answer);

        void Update()
        {
            var due = answers.ToArray();
            answers.Clear();
            foreach (Action a in due) a();
        }
    }
}
