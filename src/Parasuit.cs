using UnityEngine;

/// <summary>
/// The parachute that carries a Bomb. It hangs where it was placed until a ball hits the bomb;
/// then it lets go and falls, until the bomb leaves the play area.
/// </summary>
public class Parasuit : Obstacle
{
    public override void init()
    {
        base.init();
        rBody.isKinematic = true;
    }

    public override void reset()
    {
        base.reset();
        rBody.isKinematic = true;
        this.gameObject.SetActive(true);
    }

    public void setHit()
    {
        rBody.isKinematic = false;
    }
}
