/*
 * Spawns pickups by type name. A coin comes from the coin prefab; any other name is looked up by
 * reflection as a public field of this class and coerced to a Transform, whose object is cloned.
 * Each clone gets a new Pickup component, whose Drop places it.
 */
using System;
using UnityEngine;

[Serializable]
public class Pickups : MonoBehaviour {
    public Transform health;
    public GameObject coin;
    public AudioClip health_sound;
    public Pickups() {
    }
    public virtual void Start() {
    }
    public virtual void Drop(string in_type, Vector3 in_position, int pickupVal) {
        Pickup pickup = null;
        GameObject new_object = null;
        if (in_type.Equals("coin")) {
            new_object = (GameObject) Instantiate(coin, new Vector3(0, 0, 0), Quaternion.Euler(90, 180, 0));
        } else {
            // in_type must match the name of a public field, such as health; otherwise GetField
            // returns null and the next line throws.
            var type_field = GetType().GetField(in_type);
            var pickup_obj = type_field.GetValue(this);
            if (!(pickup_obj is Transform)) {
                pickup_obj = Boo.Lang.Runtime.RuntimeServices.Coerce(pickup_obj, typeof(Transform));
            }
            var obj = ( ( Transform )( pickup_obj ) );
            new_object = (GameObject) Instantiate(obj.gameObject, new Vector3(0, 0, 0), Quaternion.Euler(90, 180, 0));
        }

        if (new_object != null) {
            pickup = (Pickup) new_object.AddComponent(typeof(Pickup));
            // Every type receives health_sound as its clip, but only the health branch of
            // GetPickedUp plays it.
            pickup.Drop(in_type, in_position, health_sound, pickupVal);
        }
    }
    public virtual void Update() {
    }
    public virtual void Main() {
    }
}
