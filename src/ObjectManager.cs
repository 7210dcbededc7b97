/*
 * Spawns prefabs assigned in the inspector through static methods that route to the instance
 * recorded in OnEnable, so an enabled ObjectManager must exist before any call. Archers are chosen
 * by control mode. Heads are picked by index and parented to the given transform, and hit text is
 * turned to face the camera. Explosions are created only on the host, optionally after a delay,
 * through TNManager.Create so they appear for all players.
 */
using System.Collections;
using UnityEngine;


public class ObjectManager : MonoBehaviour
{
		#region Arrays of objects
		// Characters
		public GameObject archerNormal;
		public GameObject archerHydra;
		
		// Heads
		public GameObject[] heads;
		/// <summary>
		/// Copied from heads.Length in OnEnable and stays 0 until then.
		/// </summary>
		public static int NumHeads = 0;
		
		// Explosions
		public GameObject[] explosion;

		public GameObject targetHitText;
		#endregion

		static ObjectManager objectManager;

	
		void OnEnable ()
		{
				objectManager = this;
				NumHeads = heads.Length;
		}
		
		//=========================================================================
		
		public static void CreateArcher(Transform spawnPoint)
		{
        if (ControlManager.controlMode == ControlManager.ControlMode.Hydra)
				{
						Instantiate(objectManager.archerHydra, spawnPoint.position, spawnPoint.rotation);
				}
				else
				{
						Instantiate(objectManager.archerNormal, spawnPoint.position, spawnPoint.rotation);
				}
		}
		
		//=========================================================================

		public static void CreateExplosion(Vector3 position, float delay)
		{
				if (!TNManager.isHosting)
				{
						return;
				}

				objectManager.StartCoroutine(objectManager.DoCreateExplosion(position, delay));
		}

		public static GameObject CreateHead(Transform headParent, int headIndex)
		{
				// headIndex must lie in 0..heads.Length-1, or the array access throws.
				GameObject newHead = (GameObject)Instantiate(objectManager.heads[headIndex], headParent.position, headParent.rotation);
				newHead.transform.parent = headParent;

				return newHead;
		}

		private IEnumerator DoCreateExplosion(Vector3 position, float delay)
		{
				// With a delay of zero or less, the explosion is created in the same frame the
				// coroutine starts.
				if (delay > 0)
				{
						yield return new WaitForSeconds(delay);
				}

				// The int overload of Random.Range excludes the maximum, so with 3 prefabs the
				// index is 0, 1 or 2. An empty array makes the index access fail.
				TNManager.Create(objectManager.explosion[Random.Range(0, objectManager.explosion.Length)], position, Quaternion.identity, true);

		}

		public static void CreateTargetHitText(Vector3 position, string text)
		{
			objectManager.DoCreateTargetHitText(position, text);
		}

		public void DoCreateTargetHitText(Vector3 position, string text)
		{
				// Faces the text along the camera base's forward direction, with world up as up.
				Quaternion rotation = Quaternion.LookRotation(CameraManager.CameraBase.forward, Vector3.up);
				GameObject textGo = (GameObject)Instantiate(targetHitText, position, rotation);
				TextMeshText textObject = textGo.GetComponent<TextMeshText>();
				textObject.SetText(text);
		}
}
