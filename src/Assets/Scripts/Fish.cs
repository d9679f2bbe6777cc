/*
 * Routes the fish's trigger contacts by tag to the static Game handlers: a hit, an instant game
 * over, or eating food, which also destroys the food object.
 */
using UnityEngine;

public class Fish : MonoBehaviour
{
    public GameObject skin_christmasCap;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "EndGameObject")
            Game.GameOver();
        if (collision.gameObject.tag == "ForceEndGameObject")
            Game.ForceGameOver();

        if(collision.gameObject.tag == "Food")
        {
            Game.EatFood();
            Destroy(collision.gameObject);
        }
    }
}
