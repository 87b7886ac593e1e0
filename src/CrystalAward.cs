/*
 * Each time the crystal becomes active, it starts every Flare child's animation after its own
 * random delay, so the flares don't play in sync.
 */
using UnityEngine;
using System.Linq;

public class CrystalAward: MonoBehaviour {
    public enum Size{
        Normal,
        Small
    }
    public Size CrystalSize;

    public bool Enabled {set {gameObject.SetActiveRecursively(value);}}

    void OnEnable() {
        var flares = transform.FindChildsRecursively("Flare")
            .Select(fl=>fl.GetComponent<Animation>());
        foreach (var anim in flares) {
            // Copies the loop variable so each delayed callback plays its own animation.
            var anim1 = anim;
            this.DelayedStart(()=>{
                anim1.Play();
            }, Random.value);
        }
    }
}
