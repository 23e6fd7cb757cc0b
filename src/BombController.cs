/*
 * A falling bomb that, on its first Break, plays its crash animation and reports the hit through
 * GameDelegate.TouchBomb, and returns itself to the bomb pool when it touches the object tagged
 * Base.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BombController : MovingObject {

	
    public override void Break()
    {
        if (!Destroyed)
        {
            base.Break();
            GetComponent<Animator>().SetBool("Crash", true);
            GameDelegate.TouchBomb();
        }
    }

    public override void ResetObject()
    {
        base.ResetObject();
        ObjectContainer.Objects.RelseaseBomb(gameObject);
    }

    protected override void OnTriggerEnter2D (Collider2D other) {
       

        if (other.CompareTag("Base"))
        {
            ResetObject();
        }
    }
}
