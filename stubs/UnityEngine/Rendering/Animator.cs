// Stand-in for UnityEngine.Animator, AnimatorStateInfo and AvatarIKGoal: parameters, current state name, speed and IK goals are kept; nothing moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

    public struct AnimatorStateInfo
    {
        internal string Name;
        internal float Normalized;

        /// <summary>
        /// Stays at the value Play gave it, since nothing here advances it; in Unity it grows as
        /// the state plays.
        /// </summary>
        public float normalizedTime { get { return Normalized; } }
        public bool IsName(string name) { return name != null && Name == name; }
    }

    public class Animator : Behaviour
    {
        // Per object: a clone starts with fresh parameters (as it would from its controller).
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        [NonSerialized] Dictionary<AvatarIKGoal, Quaternion> ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        [NonSerialized] Dictionary<AvatarIKGoal, float> ikPositionWeights = new Dictionary<AvatarIKGoal, float>();
        [NonSerialized] Dictionary<AvatarIKGoal, float> ikRotationWeights = new Dictionary<AvatarIKGoal, float>();
        string stateName = "";
        float stateNormalizedTime;
        float lookAtWeight;

        public float speed { get; set; } = 1f;

        public void Play(string stateName) { Play(stateName, -1, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
            stateNormalizedTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        /// <summary>
        /// Switches to the state at once and ignores transitionDuration, where Unity blends into it
        /// over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, 0f); }

        /// <summary>
        /// layerIndex is ignored: one state serves every layer, where Unity keeps a separate state
        /// for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { Name = stateName, Normalized = stateNormalizedTime };
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }

        /// <summary>A trigger stays set until ResetTrigger (no state machine consumes it).</summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikPositionWeights[goal] = value; }
        public float GetIKPositionWeight(AvatarIKGoal goal) { float v; return ikPositionWeights.TryGetValue(goal, out v) ? v : 0f; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ikRotationWeights[goal] = value; }
        public float GetIKRotationWeight(AvatarIKGoal goal) { float v; return ikRotationWeights.TryGetValue(goal, out v) ? v : 0f; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPositions[goal] = goalPosition; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) { Vector3 v; return ikPositions.TryGetValue(goal, out v) ? v : Vector3.zero; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ikRotations[goal] = goalRotation; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) { Quaternion v; return ikRotations.TryGetValue(goal, out v) ? v : Quaternion.identity; }

        public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
    }
}
