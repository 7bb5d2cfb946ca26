/*
 * Plays the happy animation by setting the trigHappy trigger; KidGroup calls it for every kid.
 */
using UnityEngine;

public class KidController : MonoBehaviour
{
    public Animator anim;

    public void Happy()
    {
        anim.SetTrigger("trigHappy");
    }
}
