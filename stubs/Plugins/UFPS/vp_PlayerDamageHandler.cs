// Stand-in for the UFPS plug-in's vp_PlayerDamageHandler: damage lowers the player's Health; at 0 the player is Dead until, RespawnTime later, it respawns at its respawn position with full health.
using UnityEngine;

public class vp_PlayerDamageHandler : MonoBehaviour
{
	public float MaxHealth = 10f;
	public float RespawnTime = 3f;
	vp_FPPlayerEventHandler player;
	Vector3 respawnPosition;
	float respawnAt;

	void Awake()
	{
		player = GetComponent<vp_FPPlayerEventHandler>();
		respawnPosition = transform.position;
		player.Health.Set(MaxHealth);
	}

	public void Damage(float damage)
	{
		if (player.Dead.Active) return;
		player.Health.Set(player.Health.Get() - damage);
		if (player.Health.Get() > 0f) return;
		player.Dead.Active = true;
		respawnAt = Time.time + RespawnTime;
	}

	public void SetRepawnPosition(Vector3 position) { respawnPosition = position; }

	void Update()
	{
		if (!player.Dead.Active || Time.time < respawnAt) return;
		transform.position = respawnPosition;
		player.Health.Set(MaxHealth);
		player.Dead.Active = false;
	}
}
