/*
 * A pressure slab in a SlabEnigma puzzle. Coming near it marks it used, sinks it and reports the
 * press to the parent puzzle. Up raises it again and clears used, so it can be pressed anew.
 */
using System.Collections;
using UnityEngine;

public class Slab : Interactable
{
    private bool _downed;

    protected override void Action(GameObject player)
    {
        Used(player);
        Down();
    }

    public override void Used(GameObject user)
    {
        used = true;
    }

    public void Down()
    {
        // The _downed flag makes repeated Down or Up calls do nothing until the opposite one has
        // run.
        if (!_downed)
        {
            _downed = true;
            transform.parent.GetComponent<SlabEnigma>().Slabbed(gameObject);
            StartCoroutine(GoDown());
        }
    }
    IEnumerator GoDown()
    {
        // 20 steps of 0.008 units lower the slab by 0.16 units, one step per frame, and GoUp
        // reverses this.
        for (int i=0;i<20;i++)
        {
            transform.position += (Vector3.down * 0.008f);
            yield return new WaitForSeconds(0);
        }
    }
    
    public void Up()
    {
        if (_downed)
        {
            used = false;
            _downed = false;
            StartCoroutine(GoUp());
        }
    }
    IEnumerator GoUp()
    {
        for (int i=0;i<20;i++)
        {
            transform.position += (Vector3.up * 0.008f);
            yield return new WaitForSeconds(0);
        }
    }
}
