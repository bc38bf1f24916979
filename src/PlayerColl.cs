/*
 * When something hits this object, it pushes whichever of the four named player bodies made
 * contact along the collision's relative velocity times force. Awake finds those bodies by name,
 * so each must exist when it runs.
 */
using UnityEngine;

public class PlayerColl : MonoBehaviour
{
    Rigidbody2D rbP1pg;
    Rigidbody2D rbP1c;
    Rigidbody2D rbP2pg;
    Rigidbody2D rbP2c;
    Transform tr;
    /// <summary>
    /// The push is the relative velocity times this value: (2, 0) gives a force of (1000, 0).
    /// </summary>
    float force = 500;

    // Use this for initialization
    void Awake()
    {
        rbP1pg = GameObject.Find("P1PGBody").GetComponent<Rigidbody2D>();
        rbP1c = GameObject.Find("P1CBody").GetComponent<Rigidbody2D>();
        rbP2pg = GameObject.Find("P2PGBody").GetComponent<Rigidbody2D>();
        rbP2c = GameObject.Find("P2CBody").GetComponent<Rigidbody2D>();
        tr = transform;

    }

    // Use this for initialization
    void Start()
    {

    }
    void OnCollisionEnter2D(Collision2D coll)
    {
		// Only the first matching body is pushed. The transform check skips a contact whose other
		// object is this one.
		if (coll.rigidbody == rbP1pg && coll.transform != tr)
		{
			rbP1pg.AddForce(coll.relativeVelocity * force);
		}
		else if (coll.rigidbody == rbP1c && coll.transform != tr)
		{
			rbP1c.AddForce(coll.relativeVelocity * force);
		}
		else if (coll.rigidbody == rbP2pg && coll.transform != tr)
		{
			rbP2pg.AddForce(coll.relativeVelocity * force);
		}
		else if (coll.rigidbody == rbP2c && coll.transform != tr)
		{
			rbP2c.AddForce(coll.relativeVelocity * force);
		}
    }
}
