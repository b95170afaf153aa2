using UnityEngine;
using UnityAtoms.BaseAtoms;

public class HealthComponent : MonoBehaviour
{
    //This script is a rough draft of HealthComponent class.
    //A good practice would be to create primitive Atoms for health and armor.
    public IntVariable HealthVariable;

    private void Start() {
    }
    private void Update()
    {
    }

    /// <summary>
    /// The amount is used as given, so a negative amount heals, e.g. DealDamage(-5) adds 5.
    /// </summary>
    public void DealDamage(int amount) {
        HealthVariable.Value -= amount;
    }

    public void RestoreHealth(int amount) {
        HealthVariable.Value += amount;
    }

}
