/*
 * Drives the quiz through QuizScene's text commands under xUnit and checks what the player would
 * see and hear. It does so by reading the console output, captured in a StringWriter, and the
 * GameController's fields. The constructor redirects Console before building the scene, so output
 * already holds the opening menu and ad lines; Run clears it and returns only what its commands
 * print. Click finds the on-screen position of a right or wrong option, so the tests hold whatever
 * order the answers take. PlayGame plays all eleven questions with a chosen number answered right.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays a fresh scene as the start builds it, typing the player's commands.
public class GameTests
{
    readonly StringWriter output = new StringWriter();
    readonly QuizScene scene;

    GameController game => scene.game;

    public GameTests()
    {
        System.Console.SetOut(output);
        scene = new QuizScene();
    }

    string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var command in commands)
            scene.Command(command);
        return output.ToString();
    }

    /// <summary>
    /// FindIndex gives -1 when no option matches, for example when no panel is shown, which becomes
    /// "click 0"; that taps nothing and only prints that answer 0 isn't on screen.
    /// </summary>
    string Click(bool right) => Run("click " + (scene.AnswerButtons().FindIndex(o => o.correct == right) + 1));

    // Answers the first `right` questions right and the rest wrong; returns what the end shows.
    string PlayGame(int right)
    {
        Run("play");
        for (int i = 0; i < 11; i++)
        {
            // Each wait of six seconds must bring the next question's options on screen, as the
            // first question's do within 5.8 seconds of play; otherwise Click taps nothing.
            Run("wait 6");
            Click(i < right);
        }
        return Run("wait 2");
    }

    [Fact]
    public void OpensOnTheMenuWithTheAdsRequested()
    {
        var shown = output.ToString();
        Assert.Contains("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID loaded", shown);
        Assert.Contains("banner YOUR_BANNER_AD_UNIT_ID 320x50 shown at Bottom", shown);
        Assert.EndsWith("screen: menu\n", shown);
    }

    [Fact]
    public void PlayReadsTheFirstQuestionThenShowsItsAnswersAndClock()
    {
        var shown = Run("play", "wait 1.8");
        Assert.Contains("banner YOUR_BANNER_AD_UNIT_ID removed", shown);
        Assert.Contains("[audio] plays abertura", shown);
        Assert.Contains("[audio] plays pergunta1", shown);
        Assert.Equal("Quanto é 2 + 1?", game.questionText.text);
        // No panel is active while the question is being read, so there is nothing to click yet.
        Assert.Empty(scene.AnswerButtons());

        Run("wait 4");
        Assert.Equal(new[] { "2", "3", "4", "5" }, scene.AnswerButtons().Select(o => o.GetComponentInChildren<UnityEngine.UI.Text>().text).OrderBy(t => t));
        Assert.Equal("14s", game.clockTimeText.text);
        Assert.Equal(1, game.clockGroup.alpha);
    }

    [Fact]
    public void RightAnswerIsCountedAndShownThenTheNextQuestionFollows()
    {
        Run("play", "wait 6");
        var shown = Click(true);
        Assert.Contains("[audio] plays resposta1", shown);
        Assert.Equal(("1", "0"), (game.correctText.text, game.incorrectText.text));
        Assert.All(scene.AnswerButtons(), o => Assert.Equal(o.correct ? "Highlighted" : "Disabled", o.anim.lastTrigger));

        Assert.Contains("[audio] plays pergunta2", Run("wait 2"));
        Assert.Equal("Quanto é 3 + 4?", game.questionText.text);
    }

    [Fact]
    public void WrongAnswerIsCountedAndTheRightOneShown()
    {
        Run("play", "wait 6");
        var shown = Click(false);
        Assert.Contains("[audio] plays errou", shown);
        Assert.Equal(("0", "1"), (game.correctText.text, game.incorrectText.text));
        var triggers = scene.AnswerButtons().Select(o => o.anim.lastTrigger).OrderBy(t => t);
        // Sorted, the triggers are one Incorrect on the tapped option, one Highlighted on the
        // right one and two Disabled.
        Assert.Equal(new[] { "Disabled", "Disabled", "Highlighted", "Incorrect" }, triggers);
    }

    [Fact]
    public void RunningOutOfTimeCountsAWrongAnswerAndEndsTheRound()
    {
        // The clock is set to 15 seconds. Thirteen seconds after the answers show it still runs
        // with no miss counted, and one more second brings it to 0s and counts the wrong answer.
        Run("play", "wait 6", "wait 13");
        Assert.Equal(0, game.incorrectAnswers);

        Assert.Contains("[audio] plays errou", Run("wait 1"));
        Assert.Equal(("0", "1", "0s"), (game.correctText.text, game.incorrectText.text, game.clockTimeText.text));
        Assert.All(scene.AnswerButtons(), o => Assert.Equal(o.correct ? "Highlighted" : "Disabled", o.anim.lastTrigger));
    }

    [Fact]
    public void TheEndShowsTheScoreThenTheInterstitial()
    {
        var shown = PlayGame(11);
        Assert.Equal("Acertou \n11 de 11", game.gotText.text);
        Assert.DoesNotContain("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown", shown);
        Assert.All(game.finalScoreButtons, b => Assert.True(b.enabled && b.GetComponent<Animator>().lastTrigger == "Normal"));

        Assert.Contains("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown", Run("wait 1"));
        Assert.EndsWith("screen: final score\n  Acertou 11 de 11  grade A+ RGBA(0, 1, 0, 1)  " + game.phrase.text + "\n", output.ToString());
    }

    [Fact]
    public void MenuResetsEverythingForANewGame()
    {
        PlayGame(3);
        var shown = Run("menu");
        Assert.Contains("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID loaded", shown);
        Assert.Contains("banner YOUR_BANNER_AD_UNIT_ID 320x50 shown at Bottom", shown);
        Assert.EndsWith("screen: menu\n", Run("wait 1"));

        Assert.Contains("[audio] plays pergunta1", Run("play", "wait 1.8"));
        Assert.Equal(("0", "0", "Quanto é 2 + 1?"), (game.correctText.text, game.incorrectText.text, game.questionText.text));
    }

    [Fact]
    public void ShareStartsTheSendIntent()
    {
        var shown = Run("share");
        Assert.Contains("[android] android.app.Activity starts android.content.Intent setAction(android.intent.action.SEND) setType(text/plain) putExtra(android.intent.extra.SUBJECT, ", shown);
        Assert.Contains(") putExtra(android.intent.extra.TEXT, https://", shown);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Assert.Contains("[app] quits", Run("quit"));
        Assert.True(scene.quit);
    }

    /// <summary>
    /// Attribute arguments must be constants, so the theory passes colours by name and they are
    /// looked up here.
    /// </summary>
    static readonly Dictionary<string, Color> colours = new Dictionary<string, Color>
    {
        ["black"] = Color.black, ["red"] = Color.red, ["blue"] = Color.blue, ["green"] = Color.green,
    };

    [Theory]
    [InlineData(0, "Z-", "black")]
    [InlineData(1, "D-", "red")]
    [InlineData(5, "D", "red")]
    [InlineData(6, "C-", "red")]
    [InlineData(7, "C", "red")]
    [InlineData(8, "B-", "blue")]
    [InlineData(9, "B", "blue")]
    [InlineData(10, "A", "green")]
    [InlineData(11, "A+", "green")]
    public void GradeColourPhraseAndClosingClipFollowTheScore(int right, string grade, string colour)
    {
        var end = PlayGame(right);
        Assert.Equal((grade, colours[colour]), (game.gradeText.text, game.gradeText.color));
        Assert.StartsWith(right < 6 ? "Meu " : "Teu ", game.phrase.text);
        // With six or more right, the closing clip is the one named pergunta2; below six it is one
        // of the errou clips.
        Assert.Contains(right < 6 ? "[audio] plays errou" : "[audio] plays pergunta2", end);
    }

    [Fact]
    public void ClickAfterTheRoundEndedAndASecondPlayAreIgnored()
    {
        Run("play", "wait 6");
        Click(true);
        Click(false);
        // Called directly rather than through Command, so the menu's interactable flag can't stop
        // it; the game itself has to ignore a Play while a round runs.
        game.Play();
        // output was last cleared by the second Click, so this covers only that click and the
        // direct Play.
        Assert.DoesNotContain("[audio]", output.ToString());
        Assert.Equal((1, 0, 0), (game.correctAnswers, game.incorrectAnswers, game.currentQuestion));
        Assert.All(scene.AnswerButtons(), o => Assert.Equal(o.correct ? "Highlighted" : "Disabled", o.anim.lastTrigger));
    }
}
