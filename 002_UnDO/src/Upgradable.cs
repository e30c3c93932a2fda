/*
 * On Start, boosts the unit it sits on from stored upgrade levels. Each Upgrade in
 * UpgradeManager's list is applied first, then speed, damage and health each rise 5% per level,
 * read under keys such as "TankHealth" built from the unit's type. Nothing is applied when no
 * UpgradeManager exists.
 */
using UnityEngine;

public class Upgradable : MonoBehaviour {
	void Start() {
        UpgradeManager um = UpgradeManager.Instance;
	    if (um == null) {
            Debug.Log("No UpgradeManager component");
            return;
        }
        // May be null, in which case each Upgrade's Apply receives null.
        BaseCharacter character = GetComponent<BaseCharacter>();
        foreach (Upgrade upgrade in um.upgrades) {
            upgrade.Apply(character);
        }

        // These run after the Upgrade list, so their percentages apply to stats it may already
        // have changed.
        ApplySpeedUpgrade();
        ApplyDamageUpgrade();
        ApplyHealthUpgrade();
	}


    void ApplySpeedUpgrade() {
        NavBehavior navComponent = GetComponent<NavBehavior>();
        if (navComponent != null) {
            int speedUpgrade = GetSpeedUpgrade();
            if (speedUpgrade > 0) {
                // E.g. runSpeed 4 at level 3: 4 + 4 × 0.15 = 4.6.
                navComponent.runSpeed = navComponent.runSpeed + (navComponent.runSpeed * (speedUpgrade * 0.05f));
            }
        }
    }

    int GetSpeedUpgrade() {
        return UpgradeManager.Instance.getUpgradeLevel(BuildUpgradePrefName("Speed"));
    }


    void ApplyHealthUpgrade() {
        BaseCharacter character = GetComponent<BaseCharacter>();
        if (character != null){
            int healthUpgrade = GetHealthUpgrade();
            if (healthUpgrade > 0) {
                // E.g. MaxHealth 100 at level 2 adds 10 for 110; Health is then refilled to the
                // new maximum.
                int additionalHealth = Mathf.RoundToInt(character.MaxHealth * (healthUpgrade * 0.05f));
                character.MaxHealth += additionalHealth;
                character.Health = character.MaxHealth;
            }
        }
    }

    int GetHealthUpgrade() {
        return UpgradeManager.Instance.getUpgradeLevel(BuildUpgradePrefName("Health"));
    }

    void ApplyDamageUpgrade() {
        MeleeWeapon mw = GetComponentInChildren<MeleeWeapon>();
        if (mw != null) {
            int upgradeLevel = GetDamageUpgrade();
            if (upgradeLevel > 0) {
                // E.g. damage 12 at level 1: 0.6 rounds to 1, giving 13.
                int additionalDamage = Mathf.RoundToInt(mw.damage * (upgradeLevel * 0.05f));
                mw.damage += additionalDamage;
            }
        }
    }

    int GetDamageUpgrade() {
        return UpgradeManager.Instance.getUpgradeLevel(BuildUpgradePrefName("Damage"));
    }

    string BuildUpgradePrefName(string upgradeType) {
        // Units without a profile or of another type keep this prefix, e.g. "NO_NAME_Speed", which
        // reads as level 0 unless it was saved.
        const string prefix = "NO_NAME_";
        string name = prefix;
        UnitProfile profile = GetComponent<UnitProfile>();
        if (profile != null){
            switch (profile.type) {
                case UnitProfile.UnitType.Zombie:
                    name = "Grunt";
                    break;
                case UnitProfile.UnitType.SpeedZombie:
                    name = "Speed";
                    break;
                case UnitProfile.UnitType.BrainZombie:
                    name = "Brain";
                    break;
                case UnitProfile.UnitType.TankZombie:
                    name = "Tank";
                    break;
            }
        }

        return name + upgradeType;
    }
}
