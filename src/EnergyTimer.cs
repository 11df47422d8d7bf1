/*
 * Refills player energy from elapsed wall-clock time and raises addEnergyEvent with each amount
 * granted. An endless coroutine, started in Awake, does this check once a second. It also
 * publishes leftSeconds until the next unit, which stays 0 when energy is full or a unit was just
 * granted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnergyTimer : MonoBehaviour
{
    public delegate void AddEnergyDelegate(int energy);
    public event AddEnergyDelegate addEnergyEvent;

    public static EnergyTimer Instance { get; private set; }

    public int leftSeconds;

    private void Awake()
    {
        Instance = this;
        StartCoroutine(StartTimer());
    }

    private IEnumerator StartTimer()
    {
        while (true)
        {
            leftSeconds = 0;

            if (Player.Energy < Settings.ENERGY_LIMIT)
            {
                // If the clock has moved back before the stored time, the stored time is reset to
                // now so deltaTime never goes negative.
                if (DateTime.UtcNow.Ticks < Player.LastDateEnergy)
                {
                    Player.LastDateEnergy = DateTime.UtcNow.Ticks;
                }

                long deltaTime = DateTime.UtcNow.Ticks - Player.LastDateEnergy;
                if (deltaTime >= Settings.ENERGY_DELTA_TIME)
                {
                    // Whole elapsed intervals become units, capped so energy ends at the limit:
                    // 2.5 intervals gives 2, and with energy 4 of limit 5 that is cut to 1.
                    int energy = (int)(deltaTime / Settings.ENERGY_DELTA_TIME);
                    if (energy + Player.Energy > Settings.ENERGY_LIMIT)
                    {
                        energy = Settings.ENERGY_LIMIT - Player.Energy;
                    }
                    Player.AddEnergy(energy);
                    if (addEnergyEvent != null)
                    {
                        addEnergyEvent(energy);
                    }
                }
                else
                {
                    // DateTime ticks are 100 ns, so 25,000,000 remaining ticks yields 2 seconds,
                    // truncated.
                    leftSeconds = (int)((Settings.ENERGY_DELTA_TIME - deltaTime) / 10000000);
                }
            }

            yield return new WaitForSeconds(1.0f);
        }
    }
}
