/*
 * A carryable key with no behavior of its own: each override only forwards to IPickupable, and
 * Gate recognises it by reference against its linkedKey.
 */
using UnityEngine;

public class GateKey : IPickupable
{
    public override void OnPickup(PlayerInteraction playerInteraction)
    {
        base.OnPickup(playerInteraction);
    }

    public override void InRange(PlayerInteraction playerInteraction)
    {
        base.InRange(playerInteraction);
    }

    public override void OutRange(PlayerInteraction playerInteraction)
    {
        base.OutRange(playerInteraction);
    }
}
