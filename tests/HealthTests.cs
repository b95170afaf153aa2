using UnityAtoms.BaseAtoms;
using UnityEngine;
using Xunit;

public class HealthTests
{
    [Fact]
    public void DamageAndHealMoveTheHealthVariable()
    {
        HealthComponent health = new GameObject().AddComponent<HealthComponent>();
        health.HealthVariable = ScriptableObject.CreateInstance<IntVariable>();
        health.HealthVariable.Value = 100;

        health.DealDamage(30);
        Assert.Equal(70, health.HealthVariable.Value);
        health.RestoreHealth(10);
        Assert.Equal(80, health.HealthVariable.Value);
    }
}
