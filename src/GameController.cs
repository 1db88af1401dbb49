using GoogleMobileAds.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the whole flow: Play starts the game, NextQuestion steps through the questions, and Menu
/// resets everything. Update fades the menu, game, score and clock groups every frame depending on
/// gameStarted and finished.
/// </summary>
public class GameController : MonoBehaviour 
{
    /// <summary>
    /// PannelBehaviour.Update and IncorrectAnswer read this static, so it must be set before they
    /// run.
    /// </summary>
    public static GameController instance;
    
    [Header("TEXT")]
    
    public Text questionText;
    public Text correctText, incorrectText;
    public Text logot;
    
    [Header("AUDIO")]    

    public AudioSource audioS;
    public AudioClip[] incorrectA;
    public AudioClip introA;
    
    [Header("QUESTION DATA")]

    public string[] questions;
    public AudioClip[] questionsA;
    /// <summary>
    /// currentQuestion indexes questions and questionsA and is compared with each panel's pannelID.
    /// It is -1 before the first question because NextQuestion increments it before use.
    /// </summary>
    public int currentQuestion, correctAnswers, incorrectAnswers;
    public PannelBehaviour[] pannels;
    
    [Header("CANVAS GROUP")]   

    public bool gameStarted, finished;
    
    public CanvasGroup gameCanvasGroup, menuCanvasGroup, finalScoreCanvasGroup;
    
    [Header("3D MODELS")]  
       
    public Animator[] characterAnim;
    
    [Header("OTHER UI")]    
    
    public Button[] menuButtons, finalScoreButtons;
    public Text gotText, gradeText, phrase;
    /// <summary>
    /// Countdown length in seconds. The clock fill is clockTime / maxClockTime, so 7.5 left of 15
    /// gives 0.5.
    /// </summary>
    public float maxClockTime;
    public CanvasGroup clockGroup;
    public Image clock;
    public Text clockTimeText;
    public float clockTime;
    public bool hideClock, outOfTime;
    
    private InterstitialAd interstitial;
    
    private BannerView bannerView;

    // Use this for initialization
    void Start()
    {       
        gameStarted = false;
        hideClock = true;
        outOfTime = false;
        clockTime = maxClockTime;
        // With -1 here, the first NextQuestion lands on question 0.
        currentQuestion = -1;
        
        // Panels reach the controller only through this static.
        instance = this;
        
        //initialize the type of canvas and whether or not it should be interactable
        menuCanvasGroup.interactable = true;
        menuCanvasGroup.blocksRaycasts = true;
        
        RequestInterstitial();
    }
    
    /// <summary>
    /// Destroys any existing ad objects first, so each call leaves exactly one interstitial and one
    /// banner.
    /// </summary>
    void RequestInterstitial()
    {
        if(interstitial != null)
			interstitial.Destroy();

        if(bannerView != null)
            bannerView.Destroy();

        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

		// The ad loads in the background; ShowAd only shows it if loading has finished.
		interstitial = new InterstitialAd(adUnitId);
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
        
        bannerView = new BannerView("YOUR_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
        AdRequest bannerRequest = new AdRequest.Builder().Build();
		bannerView.LoadAd(bannerRequest);
    }
    
	// Update is called once per frame
	void Update ()
    {	
        //if the game has been started..
        if(gameStarted)
        {
            //fade out the UI
            menuCanvasGroup.alpha -= 2.5f * Time.deltaTime;
            
            //if the clock has to be reseted...
            if(hideClock)
            {
                //fade it out
                clockGroup.alpha -= 2.5f * Time.deltaTime;
            }
            //otherwise..
            else
            {
                //fade it in
                clockGroup.alpha += 2.5f * Time.deltaTime;
                
                //if there is still time available...
                if(clockTime > 0)
                {
                    //reduce time
                    clockTime -= 1f * Time.deltaTime;
                
                    //show it on text
                    clockTimeText.text = clockTime.ToString("F0") + "s";
                
                    //and on the clock image
                    clock.fillAmount = clockTime/ maxClockTime;
                }
                //otherwise.
                else
                {
                    //if this is the first time we ran out of time...
                    if(!outOfTime)
                    {
                        //set the user as timed out
                        outOfTime = true;

                        //set the clock time as 0
                        clockTime = 0;

                        //set the time up text as up
                        clockTimeText.text = "0s";
                        
                        //give em a free incorrect answer
                        pannels[currentQuestion].IncorrectAnswer();
                        
                        //show the correct answers
                        pannels[currentQuestion].EndRound();
                    }
                }
            }
            
            //if the game has been finished...
            if(finished)
            {
                //as long as the game UI is still visible
                if(gameCanvasGroup.alpha > 0)
                {
                    
                    // These two alphas change together only while the game group is still visible.
                    // At 2.5 per second, a full cross-fade takes about 0.4 s.
                    gameCanvasGroup.alpha -= 2.5f * Time.deltaTime;
                    finalScoreCanvasGroup.alpha += 2.5f * Time.deltaTime;
                }
            }
            //otherwise
            else
            {
                //make sure the game UI is set to show
                if(gameCanvasGroup.alpha < 1)
                    gameCanvasGroup.alpha += 2.5f * Time.deltaTime;
            }    
        }
        //otherwise..
        else
        {
            //as long as the score hasnt been showed...
            if(!finished)
            {
                //make sure the menuUI is showed and the score UI is hiden
                menuCanvasGroup.alpha += 2.5f * Time.deltaTime;
                // On the menu the score group fades out. Once finished is set, the score group
                // fades in instead.
                finalScoreCanvasGroup.alpha -= 2.5f * Time.deltaTime;
                
            }   
            //otherwise...
            else
            {
                //show the score ui
                finalScoreCanvasGroup.alpha += 2.5f * Time.deltaTime;
                
            }
            
            //reset the game UI
            gameCanvasGroup.alpha -= 2.5f * Time.deltaTime;
        }
        
    }

   
    /// <summary>
    /// Called from NextQuestion before its wait, so the new counts show straight away.
    /// </summary>
    public void UpdateScoreUI()
    {
        correctText.text = correctAnswers.ToString();
        incorrectText.text = incorrectAnswers.ToString();
        
        // Both texts need an Animator, or GetComponent returns null and the trigger call throws.
        correctText.GetComponent<Animator>().SetTrigger("Pop");
        incorrectText.GetComponent<Animator>().SetTrigger("Pop");
        

    }
    
    //play one shot audios
    public void PlaySound(AudioClip sound)
    {
        // PlayOneShot lets several clips overlap on the one source.
        audioS.PlayOneShot(sound);
    }
    
    //when the round ends, go to the next question and
    //wait time s
    public void EndRound(float s)
    {
        //start the coroutine
        StartCoroutine(NextQuestion(s));
    }
    
    //call the next question with wait time s
    public IEnumerator NextQuestion(float s)
    {
        //update score hud
        if(gameCanvasGroup.gameObject.activeSelf)
            UpdateScoreUI();

        //wait until s is finished
        yield return new WaitForSeconds(s);

        //go to the next question in the index
        currentQuestion++;

        //clear all the buttons from each question
        foreach (PannelBehaviour p in pannels)
        {
            //if the question is actually the current one...
            if(p.gameObject.activeSelf)
            {
                // Only active panels are reset here; hidden ones are reset by Menu through Reset.
                foreach (ButtonOption b in p.answers)
                {
                    //play the normal animation
                    b.anim.SetTrigger("Normal");
                }
            }

        }
        
        //if this is the end of the questions data..
        if (currentQuestion > questions.Length - 1)
        {
            //show ad
            StartCoroutine(ShowAd());
            
            //set the game finished
            finished = true;

            //show the score
            gotText.text = "Acertou \n" + correctAnswers.ToString() + " de " + 11;

            //changes the grade logic based on how many correct answers did it score
            
            if (correctAnswers < 1)
            {
                // Grade bands: 0 gives Z-, 1 to 4 D-, 5 D, 6 C-, 7 C, 8 B-, 9 B, 10 A, 11 A+. A
                // higher count matches no branch and leaves gradeText as it was.
                gradeText.text = "Z-";
                gradeText.color = Color.black;
            }
            else if (correctAnswers < 5)
            {
                gradeText.text = "D-";
                gradeText.color = Color.red;
            }
            else if (correctAnswers < 6)
            {
                gradeText.text = "D";
                gradeText.color = Color.red;
            }
            else if (correctAnswers < 7)
            {
                gradeText.text = "C-";
                gradeText.color = Color.red;
            }
            else if (correctAnswers < 8)
            {
                gradeText.text = "C";
                gradeText.color = Color.red;
            }
            else if (correctAnswers < 9)
            {
                gradeText.text = "B-";
                gradeText.color = Color.blue;
            }
            else if (correctAnswers < 10)
            {
                gradeText.text = "B";
                gradeText.color = Color.blue;
            }
            else if (correctAnswers < 11)
            {
                gradeText.text = "A";
                gradeText.color = Color.green;
            }
            else if (correctAnswers < 12)
            {
                gradeText.text = "A+";
                gradeText.color = Color.green;
            }
            
            //changes the last phrase and audio based on the score
            
            if (correctAnswers < 6)
            {
                // The closing phrase and sound split at 6 correct answers.
                phrase.text = "Meu cu é o quiz e teu pau é a nota.";
                
                // Random.Range with ints excludes the max, so the index is 0 to Length-1. An empty
                // incorrectA throws here.
                var sound = Random.Range(0, incorrectA.Length);
        
                PlaySound(incorrectA[sound]);
            }
            else
            {
                phrase.text = "Teu cu é o quiz e meu pau é a nota.";
                
                
                // Reuses the clip at index 1 of questionsA, so that array needs at least two
                // entries.
                PlaySound(questionsA[1]);
            }
            
            
            //change what is actually interactable and enable/disable buttons
            
            finalScoreCanvasGroup.interactable = true;
            // Input moves to the score screen so taps no longer reach the game buttons.
            finalScoreCanvasGroup.blocksRaycasts = true;
            gameCanvasGroup.interactable = false;
            gameCanvasGroup.blocksRaycasts = false;
            
            // The score buttons are re-enabled and their animations reset each time a game ends.
            foreach(Button b in finalScoreButtons)
            {
                b.enabled = true;
                b.GetComponent<Animator>().SetTrigger("Normal");
            }

        }
        else
        {
            //play the question audio clip
            PlaySound(questionsA[currentQuestion]);

            //change the question text on UI
            questionText.text = questions[currentQuestion];

            //play question pop anim
            questionText.GetComponent<Animator>().SetTrigger("Pop");

            //play talk anim on character
            characterAnim[0].SetTrigger("Talk");

            //reset clock
            ResetClock();

            //wait until the clip is over...
            yield return new WaitForSeconds(questionsA[currentQuestion].length);

            //then show the answer buttons
            foreach (PannelBehaviour bh in pannels)
            {
                // A panel appears only once the question clip has finished. The clock starts
                // counting only then, because hideClock stays true until this point.
                if (bh.pannelID == currentQuestion)
                {
                    //activate the pannel
                    bh.gameObject.SetActive(true);

                    //show the clock
                    hideClock = false;
                }
            }
            
        }

    }

    //when play buttons get pressed..
    public void Play()
    {
        //if the game hasnt started yet..
        if (!gameStarted)
        {
            
            // The banner is removed for the game; Menu rebuilds it through RequestInterstitial.
            if(bannerView != null)
                bannerView.Destroy();

            
            //play opening clip
            PlaySound(introA);

            //remove text from the question UI
            questionText.text = string.Empty;

            //start the game
            gameStarted = true;

            //make the game UI the only active UI
            gameCanvasGroup.interactable = true;
            // Only the game group takes input while playing.
            menuCanvasGroup.interactable = false;
            gameCanvasGroup.blocksRaycasts = true;
            menuCanvasGroup.blocksRaycasts = false;

            //start the first question with 1.8 sec delay
            StartCoroutine(NextQuestion(1.8f));

        }
    }

    //when menu buttons get pressed
    public void Menu()
    {
        interstitial.Destroy();
        // Builds a fresh interstitial and banner for the next game.
        RequestInterstitial();

        //make the menu UI the only active one
        menuCanvasGroup.interactable = true;
        // Only the menu group takes input again.
        finalScoreCanvasGroup.interactable = false;
        gameCanvasGroup.interactable = false;
        menuCanvasGroup.blocksRaycasts = true;
        finalScoreCanvasGroup.blocksRaycasts = false;
        gameCanvasGroup.blocksRaycasts = false;

        //clear the game progress
        gameStarted = false;
        finished = false;
        // Back to -1 so the next Play starts at question 0 with zero scores.
        currentQuestion = -1;
        correctAnswers = 0;
        incorrectAnswers = 0;

        //reset every question
        foreach (PannelBehaviour p in pannels)
        {
            //activte the pannel and then reset
            p.gameObject.SetActive(true);
            // Reset ends by deactivating the panel, so every panel is hidden until NextQuestion
            // shows it.
            p.Reset();
        }


    }
    
    //exit, just use Application.Quit() lol
    public void Quit ()
    {
        Application.Quit();
    }
    
    //reset the clock for a new question
    public void ResetClock()
    {
        // Keeps the clock hidden and stopped while the next question is spoken. outOfTime is
        // cleared so a new timeout can count once.
        hideClock = true;
        outOfTime = false;
        clockTime = maxClockTime;
        clock.fillAmount = 1.0f;
    }

    //with some delay, show an ad on score hud
    public IEnumerator ShowAd()
    {
        // Waits 1 s after the last question. If the ad has not loaded by then, no ad shows this
        // game.
        yield return new WaitForSeconds(1f);

        if(interstitial.IsLoaded())
            interstitial.Show();
    }
    
    /// <summary>
    /// Android only: sends the store link as plain text through an ACTION_SEND intent.
    /// </summary>
    public void Share()
    {
        // Get intent, action and MIME type
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Sem Nexo - Quiz");
       
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "https://play.google.com/store/apps/details?id=com.rennelin.semnexoquiz");

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        // Started from Unity's current activity so the system share chooser opens over the game.
        currentActivity.Call("startActivity", intentObject);
    }

    
    
}
