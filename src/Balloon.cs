/*
 * While free is set, every frame pushes the body with a random impulse of up to 0.1 per axis and
 * logs its offset from the mouth.
 */
using UnityEngine;

public class Balloon:MonoBehaviour
{
	public Transform mouth;
	public bool free;
	void Start()
	{
	}
	void Update()
	{
		if (free)
		{
			Debug.Log(mouth.position - transform.position);

            var xforce = Random.Range(-1, 1f);
            var yforce = Random.Range(-1, 1f);
            GetComponent<Rigidbody2D>().AddForce(new Vector2(xforce * 0.1f, yforce * 0.1f), ForceMode2D.Impulse);
		}
	}
}
