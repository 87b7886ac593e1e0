/*
 * Serializable holder the inspector fills with one bonus's effect objects.
 */
using System;

[Serializable]
public class BonusEffects
{
    public BonusBeam BeamInstance;
    public BonusTrail TrailInstance;
    public BonusExplosion ExplosionInstance;
}
