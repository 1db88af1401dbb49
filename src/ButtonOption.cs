using UnityEngine;
using UnityEngine.UI;

public class ButtonOption : MonoBehaviour
{
    public Animator anim;
    public bool correct;
    public bool clicked;
    public AudioClip answerAudio;
    public PannelBehaviour pannelB;

    // Start is called before the first frame update
    public void Start()
    {
        // Random.Range with ints excludes the upper bound, so the option takes a sibling slot from
        // 0 to 4.
        transform.SetSiblingIndex(Random.Range(0, 5));

        clicked = false;
    }

    public void Check()
    {
        // Once the panel marks the round ended, further clicks do nothing.
        if (!pannelB.roundEnd)
        {
            GameController s = GameController.instance;

            clicked = true; //Deshabilita cualquier futuro acción, solo sirve para el color

            if (correct)
            {
                s.correctAnswers++;

                // Activamos el sonido
                s.PlaySound(answerAudio);
                // Terminamos la ronda
                s.EndRound(answerAudio.length);

                //Manten feliz al personaje
                s.characterAnim[1].SetTrigger("Talk");

                //Resetea el reloj
                s.ResetClock();
            }
            else
            {
                pannelB.IncorrectAnswer();
            }

            // Runs after both right and wrong picks.
            pannelB.EndRound();
        }
    }
}
