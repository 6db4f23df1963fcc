/*
 * Turns two public parameterless calls into C# events that other code can subscribe to; with no
 * subscribers, each call does nothing.
 */
using System;
using UnityEngine;

namespace MatchThreeTwo
{
    public class AnimationListener: MonoBehaviour
    {
        public event Action OnDestroyAnimFinish;
        public event Action OnChangeAnimFinish;

        public void OnDestroyAnimFinishCall()
        {
            OnDestroyAnimFinish?.Invoke();
        }

        public void OnChangeAnimFinishCall()
        {
            OnChangeAnimFinish?.Invoke();
        }
    }
}
