/*
 * Handles a breakable falling object that scores when broken and costs a life if it reaches the
 * base whole. Its normal and crushed sprites are loaded by Number in Awake. Break swaps to the
 * crushed sprite and tells GameController to add a point. ResetObject restores the sprite and
 * returns the object to ObjectContainer.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class ObjectController : MovingObject {

    public int Number;

    private Sprite CurrentSprite;
    private Sprite CurrentSpriteCrushed;

    protected override void Awake() {
        base.Awake();
        // Number is set on the component, so it is already there when Awake builds the resource
        // paths.
        CurrentSprite = Resources.Load<Sprite>("Images/Objects/Object_" + Number);
        CurrentSpriteCrushed = Resources.Load<Sprite>("Images/Objects/Object_" + Number + "_crushed");
    }

    public override void Break() {
        // Checking Destroyed first means a second tap on a broken object neither scores nor
        // replays the sound.
        if (!Destroyed) {
            base.Break();

            GetComponent<SpriteRenderer>().sprite = CurrentSpriteCrushed;
            GameDelegate.BreakObject();
        }
    }

    public override void ResetObject() {
        base.ResetObject();

        GetComponent<SpriteRenderer>().sprite = CurrentSprite;
        // Returns the object to ObjectContainer after it is reset.
        ObjectContainer.Objects.RelseaseObject(gameObject);
    }

    protected override void OnTriggerEnter2D(Collider2D other) {
        base.OnTriggerEnter2D(other);
        if (other.CompareTag("Base")) {
            // Only an unbroken object reaching the base loses a ball; a broken one is simply
            // reset.
            if (!Destroyed) {
                GameDelegate.LoseBall();
            }
            ResetObject();
        }
    }
}
