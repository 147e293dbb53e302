/*
 * Shield that removes itself at start unless a shielding stone is owned; each bubble hit lowers
 * health, tested before the drop, so 30 health lasts 31 hits.
 */
using UnityEngine;

public class GamePlayShieldCotrol : MonoBehaviour
{

    public int health = 30;


    void Start()
    {

        if (GamePlayUserData.stoneOfShielding < 1)
            Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {   
        if (collision.gameObject.tag == "bubbledroped" || collision.gameObject.tag == "bubble")
        {
            if (health <= 0)
            {
                Destroy(gameObject);
            }
            health--;
        }
    }
}
