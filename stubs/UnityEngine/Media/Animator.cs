// Stand-in for Unity's Animator (Mecanim): it keeps its parameters, layer weights, played states and IK goals.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float time;
		public int nameHash { get { return hash; } }
		public float normalizedTime { get { return time; } }
		public bool IsName(string name) { return name != null && Animator.StringToHash(name) == hash; }
		public bool IsTag(string tag) { return false; }
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		/// <summary>Values kept by name, tagged with their owner so a copied component makes its own.</summary>
		sealed class Store
		{
			internal Animator owner;
			internal Dictionary<int, float> floats = new Dictionary<int, float>();
			internal Dictionary<int, int> ints = new Dictionary<int, int>();
			internal Dictionary<int, bool> bools = new Dictionary<int, bool>();
			internal Dictionary<int, float> layerWeights = new Dictionary<int, float>();
			internal Dictionary<int, AnimatorStateInfo> layerStates = new Dictionary<int, AnimatorStateInfo>();
			internal Vector3[] ikPosition = new Vector3[4];
			internal Quaternion[] ikRotation = { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
			internal float[] ikPositionWeight = new float[4];
			internal float[] ikRotationWeight = new float[4];

			internal Store CopyFor(Animator a)
			{
				return new Store
				{
					owner = a,
					floats = new Dictionary<int, float>(floats), ints = new Dictionary<int, int>(ints), bools = new Dictionary<int, bool>(bools),
					layerWeights = new Dictionary<int, float>(layerWeights), layerStates = new Dictionary<int, AnimatorStateInfo>(layerStates),
					ikPosition = (Vector3[])ikPosition.Clone(), ikRotation = (Quaternion[])ikRotation.Clone(),
					ikPositionWeight = (float[])ikPositionWeight.Clone(), ikRotationWeight = (float[])ikRotationWeight.Clone(),
				};
			}
		}

		Store store;
		bool playbackStopped;

		public float speed = 1f;
		public bool applyRootMotion;
		public RuntimeAnimatorController runtimeAnimatorController;

		Store S
		{
			get
			{
				if (store == null || !ReferenceEquals(store.owner, this)) store = store == null ? new Store { owner = this } : store.CopyFor(this);
				return store;
			}
		}

		/// <summary>Unity hashes names with CRC-32; the same is done here so hashes and names agree.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return (int)~crc;
		}

		public void SetFloat(string name, float value) { S.floats[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { S.floats[id] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float v; return S.floats.TryGetValue(id, out v) ? v : 0f; }
		public void SetBool(string name, bool value) { S.bools[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { S.bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool v; return S.bools.TryGetValue(id, out v) && v; }
		public void SetInteger(string name, int value) { S.ints[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { S.ints[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { int v; return S.ints.TryGetValue(id, out v) ? v : 0; }
		public void SetTrigger(string name) { S.bools[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { S.bools[StringToHash(name)] = false; }

		public int layerCount { get { int n = 1; foreach (int l in S.layerWeights.Keys) n = Mathf.Max(n, l + 1); return n; } }
		public float GetLayerWeight(int layer) { float w; return S.layerWeights.TryGetValue(layer, out w) ? w : (layer == 0 ? 1f : 0f); }
		public void SetLayerWeight(int layer, float weight) { S.layerWeights[layer] = weight; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			int l = layer < 0 ? 0 : layer;
			S.layerStates[l] = new AnimatorStateInfo { hash = StringToHash(stateName), time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime };
			playbackStopped = false;
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { AnimatorStateInfo i; S.layerStates.TryGetValue(layer, out i); return i; }
		public bool IsInTransition(int layer) { return false; }

		public void StartPlayback() { playbackStopped = false; }
		public void StopPlayback() { playbackStopped = true; }

		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { S.ikPosition[(int)goal] = goalPosition; }
		public Vector3 GetIKPosition(AvatarIKGoal goal) { return S.ikPosition[(int)goal]; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { S.ikRotation[(int)goal] = goalRotation; }
		public Quaternion GetIKRotation(AvatarIKGoal goal) { return S.ikRotation[(int)goal]; }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { S.ikPositionWeight[(int)goal] = Mathf.Clamp01(value); }
		public float GetIKPositionWeight(AvatarIKGoal goal) { return S.ikPositionWeight[(int)goal]; }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { S.ikRotationWeight[(int)goal] = Mathf.Clamp01(value); }
		public float GetIKRotationWeight(AvatarIKGoal goal) { return S.ikRotationWeight[(int)goal]; }

		/// <summary>
		/// Called by the loop once a frame: played states move on, and the scripts beside each enabled
		/// Animator get their OnAnimatorIK pass for layer 0, as an IK-enabled controller gives them.
		/// </summary>
		internal static void Advance(float dt)
		{
			foreach (Animator a in Object.FindObjectsOfType<Animator>())
			{
				if (!a.enabled || a.playbackStopped) continue;
				Store s = a.S;
				foreach (int layer in new List<int>(s.layerStates.Keys))
				{
					AnimatorStateInfo info = s.layerStates[layer];
					info.time += dt * a.speed;
					s.layerStates[layer] = info;
				}
				foreach (MonoBehaviour m in a.GetComponents<MonoBehaviour>())
					if (m && m.started && m.isActiveAndEnabled && a && a.enabled) EngineLoop.Call(m, "OnAnimatorIK", 0, true);
			}
		}
	}
}
