/*
 * Drives one dropped collectible from its drop to its removal. Drop places and animates the item
 * and arms the per-frame check. Update then watches the player's distance in the XY plane and
 * calls GetPickedUp, which applies the effect. A coin then flies in camera-relative space toward
 * the RyoMeter and credits its value on arrival, while other types vanish in a smoke puff. Start
 * must have run before Update, because Update reads the player transform that Start caches.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Pickup : MonoBehaviour {
    private Transform player;
    private GameObject ryoMeter;
    /// <summary>
    /// Layer of the RyoMeter object, copied in Start; a collected coin and its value text move onto
    /// it.
    /// </summary>
    private int uiLayer;
    private bool pickedUp;
    private int pickupVal;
    public GameObject pickupValText;
    private UIContainer uiContainer;
    private AudioSource pickupSound;
    public string type;
    protected SpecialFXManager specialFXManager;
    /// <summary>
    /// Time.time at the last Drop; the 5 and 15 second limits in Update are measured from it.
    /// </summary>
    protected float show_time;
    protected AudioSource sfx;
    public AudioClip pickup_sound;
    /// <summary>
    /// Stays false until Drop runs, so an item that was never dropped does nothing in Update.
    /// </summary>
    protected bool do_check;
    private Vector3 fromPt;
    private Vector3 toPt;
    /// <summary>
    /// Progress of the coin's flight from 0 to 1, advanced by Update.
    /// </summary>
    private float lerpVal;
    public Pickup() {
        type = "coin";
    }
    public virtual void Start() {
        player = GameObject.FindWithTag("Player").transform;
        ryoMeter = GameObject.Find("RyoMeter");
        uiLayer = ryoMeter.layer;
        GameObject uiContainerObj = GameObject.FindGameObjectWithTag("UI");
        if (uiContainerObj != null) {
            uiContainer = (UIContainer) uiContainerObj.GetComponent(typeof(UIContainer));
        }
        pickupSound = (AudioSource) transform.GetComponent(typeof(AudioSource));
        GameObject sfxObj = GameObject.FindGameObjectWithTag("SpecialFXManagerInGame");
        if (sfxObj != null) {
            specialFXManager = (SpecialFXManager) sfxObj.GetComponent(typeof(SpecialFXManager));
        }
        sfx = (AudioSource) gameObject.AddComponent("AudioSource");
    }
    public virtual void Drop(string in_type, Vector3 sourcePosition, AudioClip in_sound, int _pickupVal) {
        transform.gameObject.active = true;
        pickedUp = false;
        transform.position = sourcePosition;
        // Clamps the drop height to at most 0 before the 2-unit lift below: a source at y 3 lands
        // at 0, and one at y -1 lands at -1.
        if (transform.position.y > 0) {
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
        transform.gameObject.layer = 0;
        type = in_type;
        pickupVal = _pickupVal;
        transform.position = new Vector3(transform.position.x, transform.position.y + 2f, transform.position.z);
        // Falls back the 2 units over one second with a bouncing ease.
        LeanTween.moveY(transform.gameObject, transform.position.y - 2f, 1f, new Hash { { "ease", new Func<float, float, float, float>(LeanTween.easeOutBounce) } });
        show_time = Time.time;
        pickup_sound = in_sound;
        do_check = true;
        if (type == "coin") {
            // Fills the CoinValText child with the value and hides it until the coin is collected.
            pickupValText = transform.Find("CoinValText").gameObject;
            pickupValText.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<pumpkin.text.TextField>("txt").text = pickupVal.ToString();
            pickupValText.SetActiveRecursively(false);
        }
    }
    public virtual void GetPickedUp() {
        if (pickupSound != null) {
            pickupSound.Play();
        }
        pickedUp = true;
        switch (type) {
            case "coin":
                pickupValText.SetActiveRecursively(true);
                transform.gameObject.layer = uiLayer;
                pickupValText.layer = uiLayer;
                var camObj = GameObject.FindWithTag("MainCamera");
                // Turns the coin's X and Y into an offset from the main camera, to match the UI
                // layer it now renders on; StartFX below adds the camera position back to get the
                // world point.
                transform.position = new Vector3(transform.position.x - camObj.transform.position.x, transform.position.y, transform.position.z);
                transform.position = new Vector3(transform.position.x, transform.position.y - camObj.transform.position.y, transform.position.z);
                fromPt = transform.position;
                toPt = ryoMeter.transform.position;
                // Aims slightly right of and below the RyoMeter's own position.
                toPt.x += 0.5f;
                toPt.y -= 0.36f;
                lerpVal = 0f;
                specialFXManager.StartFX(new Vector3(transform.position.x + camObj.transform.position.x, transform.position.y + camObj.transform.position.y, transform.position.z - 10), "pickupCoin");
                break;
            case "health":
                var player_attack = ( ( PlayerAttack )( player.gameObject.GetComponent( typeof( PlayerAttack ) ) ) );
                // Integer division: a max_health of 5 gives 2.
                player_attack.GiveHealth( player_attack.max_health / 2 );
                specialFXManager.StartFX(new Vector3(transform.position.x, transform.position.y, transform.position.z - 10), "pickupHealth");
                print(sfx);
                print(pickup_sound);
                if (pickup_sound != null) {
                    AudioSource.PlayClipAtPoint(pickup_sound, Camera.main.transform.position, 0.7f);
                }
                break;
        }
    }
    public virtual void Update() {
        if (!do_check) {
            return;
        }
        float dist;
        if (!pickedUp) {
            // && binds tighter than ||, so coins are always checked, while other types are only
            // checked for 15 seconds after the drop.
            if ((type == "coin") || (type != "coin") && (Time.time - show_time <= 15)) {
                dist = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(player.position.x, player.position.y));
                // A coin is also collected by itself once 5 seconds have passed, even when it is
                // far from the player.
                if (dist < 1 || (Time.time - show_time >= 5) && type == "coin") {
                    GetPickedUp();
                }
                return;
            }
        }
        // Reached once the item is picked up, or for a non-coin left uncollected past 15 seconds.
        switch (type) {
            case "coin":
                // The flight lasts about one second; at a lerpVal of 0.5 the coin sits halfway
                // between fromPt and toPt in X and Y.
                lerpVal += 1 * Time.deltaTime;
                transform.position = new Vector3(Mathf.Lerp(fromPt.x, toPt.x, lerpVal), transform.position.y, transform.position.z);
                transform.position = new Vector3(transform.position.x, Mathf.Lerp(fromPt.y, toPt.y, lerpVal), transform.position.z);
                Vector3.Lerp(fromPt, toPt, lerpVal);
                if (lerpVal >= 1) {
                    // Unity removes the object at the end of the frame, so the coin value below is
                    // still added.
                    Destroy(gameObject);
                    if (uiContainer != null) {
                        uiContainer.AddCoin(pickupVal);
                    }
                }
                break;
            default:
                // Given how this branch is reached, either pickedUp is set or more than 15 seconds
                // have passed, so a non-coin is removed on the frame it gets here.
                if (Time.time - show_time >= 5 || pickedUp) {
                    specialFXManager.StartFX(new Vector3(transform.position.x, transform.position.y, transform.position.z - 10), "smokePuff");
                    Destroy(gameObject);
                }
                break;
        }
    }
    public virtual void Main() { }
}
