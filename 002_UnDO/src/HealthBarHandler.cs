using UnityEngine;

/// <summary>
/// The health bar on a unit icon. It follows the unit's health through HealthChanged until the icon
/// lets go of it in Destroying.
/// </summary>
public class HealthBarHandler : MonoBehaviour
{
    public UIProgressBar bar;   // filled by Health / MaxHealth

    private BaseCharacter mUnit;

    public void setUnitObject(BaseCharacter unit)
    {
        // An earlier unit is let go first, so only one unit drives the bar.
        Destroying();

        mUnit = unit;
        mUnit.HealthChanged += HandleHealthChanged;
        UpdateBar(mUnit.Health);
    }

    public void Destroying()
    {
        if (mUnit != null)
        {
            mUnit.HealthChanged -= HandleHealthChanged;
        }
        mUnit = null;
    }

    void HandleHealthChanged(int oldHealth, int newHealth)
    {
        UpdateBar(newHealth);
    }

    /// <summary>
    /// For example, 30 of 120 health fills a quarter of the bar.
    /// </summary>
    private void UpdateBar(int health)
    {
        if (mUnit.MaxHealth > 0)
        {
            bar.value = Mathf.Clamp01((float)health / mUnit.MaxHealth);
        }
        else
        {
            bar.value = 0f;
        }
    }
}
