using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One panel per question, matched by pannelID. Each panel fades itself in or out by comparing that
/// ID with the controller's currentQuestion.
/// </summary>
public class PannelBehaviour : MonoBehaviour 
{
    //quall question its related to
    public int pannelID;


    //the buttons from the question pannel
    public ButtonOption [] answers;

    //the text content of buttons
    public string[] answersString;

    public CanvasGroup pannelGroup;

    public bool roundEnd;


    
    void Start()
    {
        //beginning of game
        roundEnd = false;

        //set texts based on the string
        for(int i = 0; i < answers.Length; i++)
        {
            // answersString needs at least as many entries as answers, or this indexing throws.
            answers[i].GetComponentInChildren<Text>().text = answersString[i];
            answers[i].GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
        }
        
    }

    //reset when game reset
    public void Reset()
    {
        roundEnd = false;
        
        //clear every button state
        foreach(ButtonOption o in answers)
        {
            // Calls the button's Start directly to rerun its setup for a new game.
            o.Start();
        }
        
        // Stays inactive until NextQuestion activates it for its turn.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update ()
    {
        //as long as the game is going..
        if(GameController.instance.gameStarted && !GameController.instance.finished)
        {
            //if the pannel ID isnt the current question..
            if(pannelID != GameController.instance.currentQuestion)
            {
                //fade out the pannel and their buttons
                pannelGroup.alpha -= 2.5f * Time.deltaTime;

                //when its faded, deactivate the gameobject
                if(pannelGroup.alpha <= 0)
                    pannelGroup.gameObject.SetActive(false);
            }
            //otherwise...
            else
            {
                //fade it in IF its not in full alpha
                if(pannelGroup.alpha < 1)
                    pannelGroup.alpha += 2.5f * Time.deltaTime;
            }
        }
	}
    
    //when ends the round, show the correct answer
    public void EndRound()
    {
        // Correct buttons are highlighted, a clicked wrong one is shown as Incorrect, and the rest
        // are shown as Disabled.
        foreach(ButtonOption p in answers)
        {
            //a wrong answer
            if(!p.correct)
            {
                //if the player clicked this button, set the animation to actually show he dumb
                if(p.clicked)
                {
                    //dumb
                    p.anim.SetTrigger("Incorrect");

                }
                //otherwise..
                else
                {
                    //just return the grayish buttons
                    p.anim.SetTrigger("Disabled");
                }
                
            }            
            //otherwise...
            else
            {
                //highlight the buttons
                p.anim.SetTrigger("Highlighted");

            }
        }

        //now the question has ended
        roundEnd = true;
    }
    
    /// <summary>
    /// Counts a miss, plays a random incorrect clip, and waits for that clip's length before moving
    /// on. The clock timeout also calls this.
    /// </summary>
    public void IncorrectAnswer ()
    {
        var s = GameController.instance;
        
        //add as incorrect
        s.incorrectAnswers++;

        //selects the incorrect clip and plays it
        var sound = Random.Range(0, s.incorrectA.Length);
        // The same index picks the clip and sets the wait, so the next question starts when the
        // clip ends.
        s.PlaySound(s.incorrectA[sound]);

        //go to the next question
        s.EndRound(s.incorrectA[sound].length);

        //play the talk anim for character
        s.characterAnim[0].SetTrigger("Talk");
        
        //hide the clock
        s.hideClock = true;
    }
}
