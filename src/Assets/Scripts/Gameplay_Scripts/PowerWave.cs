/*
 * Moves a damaging wave along the platform it is attached to. It is removed through the object
 * pool when it passes that platform's bounds or when its animation ends. When it touches a player
 * other than its owner, it sends that player a Strike carrying an Attack built from baseDamage.
 * Attach must run before Update, since Update reads the attached platform's bounds.
 */
using UnityEngine;

public class PowerWave : MonoBehaviour {

	[HideInInspector]
	public PlayerController playerParent;
	[HideInInspector]
	public int direction;
	public float speed;
	public float baseDamage = 10f;

	public GameObject hitEffect;

	private Platform attach;
	private Collider2D coll;

	// Use this for initialization
	void Awake () {
		coll = GetComponent<Collider2D>();
	}

	public void Attach(Platform plat, Vector3 rotationVector)
	{
		if(plat.transform == null)
		{
			Debug.LogWarning("Spawning Powerwave on bad platform");
			ObjectPoolController.Destroy(gameObject);
			return;
		}

		attach = plat;
		transform.SetParent(plat.transform, true);
		transform.up = rotationVector;
		// Negates the x scale by direction, so with direction 1 a scale of 1 becomes -1, and with
		// direction -1 it stays 1.
		transform.localScale = new Vector3(-direction * transform.localScale.x, transform.localScale.y, transform.localScale.z);
	}
	
	// Update is called once per frame
	void Update () {
	
		transform.localPosition += new Vector3(speed * direction * Time.deltaTime, 0);

		if( coll.bounds.max.x > attach.GetBounds().max.x ||
			coll.bounds.min.x < attach.GetBounds().min.x )
		{
			ObjectPoolController.Destroy(gameObject);
		}

	}

	public void Anim_End()
	{
		ObjectPoolController.Destroy(gameObject);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
        if( other.transform == playerParent.transform ) return;

		Vector3 effectPos = (GetComponent<Collider2D>().bounds.center + other.GetComponent<Collider2D>().bounds.center) * 0.5f;

		if(other.CompareTag("Player"))
		{
			GameObject blank = ObjectPoolController.Instantiate(hitEffect, effectPos, Quaternion.Euler(0,0,Random.Range(0f,360f)));
            blank.GetComponent<SpriteRenderer>().color = playerParent.playerSetup.selectionColor;

			// With baseDamage 10 and the target to the right, this gives (15, 15): the sign of x
			// follows the side the target is on, and y is fixed at 10 before scaling.
			Vector3 forceVec =  new Vector3(Mathf.Sign(other.transform.position.x - transform.position.x) * baseDamage, 10) * 1.5f;
			Attack thisAttack = new Attack(forceVec, baseDamage , playerParent);

			playerParent.SendMessage("Msg_GroundPoundStrike");
			other.transform.SendMessage("Strike", thisAttack, SendMessageOptions.DontRequireReceiver);

		}


	    
	}
}
