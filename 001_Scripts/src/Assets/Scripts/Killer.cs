/*
 * Every frame, finds the object tagged Player and writes a run of values into its health, which
 * always ends at 0.
 */
using UnityEngine;

public class Killer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Player player = GameObject.FindWithTag("Player").GetComponent<Player>();
        for (int i = 0; i < 5; i++)
        {
            for (int j = 1; j <= 10; j++)
            {
                player.health = j;
            }
            for (int j = 10; j < 0; j--)
            {
                player.health = j;
            }
        }
        // Whatever the loops wrote, health is left at 0 after each frame.
        player.health = 0;
    }
}
