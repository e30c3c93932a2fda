/*
 * While a masked BaseCharacter is inside, its SenseEnemies searchRange is set to newSensorRange.
 * The original range is stored per character and written back on exit when restoreOnExitTrigger is
 * set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReduceSensorRange : BaseCharacterTrigger 
{
    public float newSensorRange;
    public bool restoreOnExitTrigger = true;
    private Dictionary<BaseCharacter, float> characters = new Dictionary<BaseCharacter, float>();

    protected override void TriggerEnter(BaseCharacter ch) 
    {
        // A repeat entry before the range is restored is ignored, so the stored value stays the
        // original rather than the reduced one.
        if (characters.ContainsKey(ch)) 
        {
            return;
        }

        var sensor = ch.GetComponent<SenseEnemies>();
        if(sensor != null) 
        {
            characters.Add(ch, sensor.searchRange);
            sensor.searchRange = newSensorRange;
        }
    }

    /// <summary>
    /// Exit applies no mask check; only characters recorded on entry are restored.
    /// </summary>
    void OnTriggerExit(Collider other) 
    {
        if (!restoreOnExitTrigger)
        { 
            return;
        }
       
        var ch = other.GetComponent<BaseCharacter>();
        if (ch != null && characters.ContainsKey(ch)) 
        {
            var sensor = ch.GetComponent<SenseEnemies>();
            if (sensor != null) 
            {
                sensor.searchRange = characters[ch];
                characters.Remove(ch);
            }
        }
    }
}
