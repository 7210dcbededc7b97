// Stand-in for Unity's Animator (Mecanim): it keeps its parameters, layer weights, played states and IK goals.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Stores parameters, layer weights, state times and IK goals without posing anything.
	/// AvatarIKGoal has only the hands; Unity also has LeftFoot 0 and RightFoot 1, hence four IK
	/// slots.
	/// </summary>
	public enum AvatarIKGoal { LeftHand = 2, RightHand = 3 }

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float time;
	}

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

		/// <summary>
		/// Any name is accepted silently; Unity warns when the parameter does not exist.
		/// </summary>
		public void SetFloat(string name, float value) { S.floats[StringToHash(name)] = value; }

		/// <summary>
		/// A stored weight for layer 0 is returned too; Unity's base layer weight is always 1.
		/// </summary>
		public float GetLayerWeight(int layer) { float w; return S.layerWeights.TryGetValue(layer, out w) ? w : (layer == 0 ? 1f : 0f); }
		public void SetLayerWeight(int layer, float weight) { S.layerWeights[layer] = weight; }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			int l = layer < 0 ? 0 : layer;
			S.layerStates[l] = new AnimatorStateInfo { hash = StringToHash(stateName), time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime };
			playbackStopped = false;
		}

		public void StopPlayback() { playbackStopped = true; }

		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { S.ikPosition[(int)goal] = goalPosition; }
		public Vector3 GetIKPosition(AvatarIKGoal goal) { return S.ikPosition[(int)goal]; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { S.ikRotation[(int)goal] = goalRotation; }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { S.ikPositionWeight[(int)goal] = Mathf.Clamp01(value); }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { S.ikRotationWeight[(int)goal] = Mathf.Clamp01(value); }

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
