// The start: plays the host's part for the quiz's scripts on the engine stand-in. It builds the
// scene as Unity's would, with blank clips for the missing audio, then takes the player's taps
// as commands, one a line: play, menu, share, quit, click N, wait S.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Acts as the event system for the stub buttons: each wired button is a key of onClick, and a tap
/// runs its action directly. Once quit is set, Main reads no more lines and Command prints no more
/// screens.
/// </summary>
public class QuizScene
{
    public readonly GameController game;
    public bool quit;
    /// <summary>
    /// Holds menu, final-score and answer buttons alike. Command matches a typed word against these
    /// buttons' object names, so a button left out of here can't be tapped.
    /// </summary>
    readonly Dictionary<Button, Action> onClick = new Dictionary<Button, Action>();

    public static void Main()
    {
        var scene = new QuizScene();
        string line;
        // quit is set only by the quitting handler added in the constructor, so a quit command
        // ends this loop without waiting for the end of input.
        while (!scene.quit && (line = Console.ReadLine()) != null)
            scene.Command(line);
    }

    public QuizScene()
    {
        // Empties the engine's object and coroutine lists first, so each new QuizScene (the tests
        // build one each) doesn't also run an earlier scene's scripts.
        Engine.NewScene();
        game = Make<GameController>("GameController", null);
        game.audioS = game.gameObject.AddComponent<AudioSource>();
        game.introA = Clip("abertura", 1.5f);
        game.incorrectA = new[] { Clip("errou1", 2), Clip("errou2", 2) };
        game.characterAnim = new[] { Make<Animator>("apresentador", null), Make<Animator>("ajudante", null) };
        game.maxClockTime = 15;

        // Only the menu starts visible. The game and final-score groups also start
        // non-interactable, so Reachable refuses their buttons until that flag is turned on.
        game.menuCanvasGroup = Group("menu", 1, true);
        game.menuButtons = new[] { ButtonIn(game.menuCanvasGroup, "play", game.Play),
            ButtonIn(game.menuCanvasGroup, "share", game.Share), ButtonIn(game.menuCanvasGroup, "quit", game.Quit) };

        game.gameCanvasGroup = Group("game", 0, false);
        game.questionText = Animated(Make<Text>("pergunta", game.gameCanvasGroup));
        game.correctText = Animated(Make<Text>("certas", game.gameCanvasGroup));
        game.incorrectText = Animated(Make<Text>("erradas", game.gameCanvasGroup));

        game.clockGroup = Group("clock", 0, true);
        game.clock = Make<Image>("relógio", game.clockGroup);
        game.clockTimeText = Make<Text>("tempo", game.clockGroup);

        game.finalScoreCanvasGroup = Group("final score", 0, false);
        game.gotText = Make<Text>("acertos", game.finalScoreCanvasGroup);
        game.gradeText = Make<Text>("nota", game.finalScoreCanvasGroup);
        game.phrase = Make<Text>("frase", game.finalScoreCanvasGroup);
        // Both the menu and the final score have a button named share. Command taps the first one
        // that is reachable, so typing share works on either screen.
        game.finalScoreButtons = new[] { ButtonIn(game.finalScoreCanvasGroup, "menu", game.Menu),
            ButtonIn(game.finalScoreCanvasGroup, "share", game.Share) };

        // Eleven short sums; the first answer is the right one until the buttons shuffle.
        game.questions = new string[11];
        game.questionsA = new AudioClip[11];
        game.pannels = new PannelBehaviour[11];
        for (int i = 0; i < 11; i++)
        {
            // For i = 0 this gives 2 + 1 = 3, with answers 3, 4, 2, 5; for i = 1 it gives 3 + 4 =
            // 7.
            int a = i + 2, b = 3 * i + 1, sum = a + b;
            game.questions[i] = $"Quanto é {a} + {b}?";
            game.questionsA[i] = Clip($"pergunta{i + 1}", 3);
            var pannel = Make<PannelBehaviour>($"painel{i + 1}", game.gameCanvasGroup);
            pannel.pannelID = i;
            game.pannels[i] = pannel;
            // The panel's own group starts transparent but interactable. Reachable reads only the
            // interactable flags on the way up, never alpha.
            pannel.pannelGroup = pannel.gameObject.AddComponent<CanvasGroup>();
            pannel.pannelGroup.alpha = 0;
            // Index 0 holds the sum, the same index as the option below that is built with correct
            // set. That option is also the only one given an answer clip.
            pannel.answersString = new[] { sum, sum + 1, sum - 1, sum + 2 }.Select(n => n.ToString()).ToArray();
            pannel.answers = new ButtonOption[4];
            for (int k = 0; k < 4; k++)
            {
                // The options are the panel's only children, so their sibling order is what
                // AnswerButtons and click N read. Each option's text sits one level further down.
                var option = Make<ButtonOption>($"opção{k + 1}", pannel);
                option.anim = option.gameObject.AddComponent<Animator>();
                option.pannelB = pannel;
                option.correct = k == 0;
                option.answerAudio = option.correct ? Clip($"resposta{i + 1}", 2) : null;
                onClick[option.gameObject.AddComponent<Button>()] = option.Check;
                Make<Text>("texto", option);
                pannel.answers[k] = option;
            }
            pannel.gameObject.SetActive(false);
        }

        Application.quitting += () => quit = true;
        // One frame runs Start on the scene's active scripts before the first screen is printed.
        Engine.Frame();
        Print();
    }

    public void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // An empty line has no first word, so it matches no button name and falls through to the
        // help text.
        var named = onClick.Keys.Where(b => b.name == words.FirstOrDefault()).ToList();
        // Invariant culture makes wait 1.8 parse as 1.8 seconds whatever the locale. click N
        // counts from 1 in on-screen order; if N is outside the options shown, or no panel is
        // shown, the button is null and Tap prints its message.
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            Engine.Advance(seconds);
        else if (words.Length == 2 && words[0] == "click" && int.TryParse(words[1], out int n))
            Tap(AnswerButtons().ElementAtOrDefault(n - 1)?.GetComponent<Button>(), "answer " + n);
        else if (named.Count > 0)
            Tap(named.FirstOrDefault(Reachable), words[0]);
        else
            Console.WriteLine("commands: play, menu, share, quit, click N, wait S");
        if (!quit)
            Print();
    }

    // The answer buttons of the panel on screen, in on-screen (sibling) order.
    public List<ButtonOption> AnswerButtons()
    {
        var pannel = game.pannels.LastOrDefault(p => p.gameObject.activeInHierarchy);
        if (pannel == null)
            return new List<ButtonOption>();
        // Reads the sibling order as it stands, so after any SetSiblingIndex call, click 1 means
        // whichever option is first now, not the first one built.
        return Enumerable.Range(0, pannel.transform.childCount)
            .Select(i => pannel.transform.GetChild(i).GetComponent<ButtonOption>()).ToList();
    }

    // As the event system does: a tap reaches an enabled button on screen whose canvas groups
    // are all interactable.
    static bool Reachable(Button button)
    {
        for (var t = button.transform; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>() is CanvasGroup g && !g.interactable)
                return false;
        // An inactive panel makes its buttons unreachable through activeInHierarchy, even when
        // every group allows taps.
        return button.enabled && button.gameObject.activeInHierarchy;
    }

    void Tap(Button button, string what)
    {
        if (button != null && Reachable(button))
            onClick[button]();
        else
            Console.WriteLine(what + " isn't on screen");
    }

    void Print()
    {
        // The groups are listed in this fixed order, for example "screen: game, clock", naming
        // each one whose alpha is above zero.
        var groups = new[] { game.menuCanvasGroup, game.gameCanvasGroup, game.finalScoreCanvasGroup, game.clockGroup };
        Console.WriteLine("screen: " + string.Join(", ", groups.Where(g => g.alpha > 0).Select(g => g.name)));
        if (game.gameCanvasGroup.alpha > 0)
        {
            Console.WriteLine($"  {game.questionText.text}  right {game.correctText.text} wrong {game.incorrectText.text}");
            foreach (var (option, i) in AnswerButtons().Select((o, i) => (o, i + 1)))
                Console.WriteLine($"  {i}. {option.GetComponentInChildren<Text>().text} {option.anim.lastTrigger}");
        }
        if (game.clockGroup.alpha > 0)
            Console.WriteLine("  clock " + game.clockTimeText.text);
        if (game.finalScoreCanvasGroup.alpha > 0)
            Console.WriteLine($"  {game.gotText.text.Replace("\n", "")}  grade {game.gradeText.text} {game.gradeText.color}  {game.phrase.text}");
    }

    static T Make<T>(string name, Component parent) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        return go.AddComponent<T>();
    }

    static CanvasGroup Group(string name, float alpha, bool interactable)
    {
        var group = Make<CanvasGroup>(name, null);
        group.alpha = alpha;
        group.interactable = group.blocksRaycasts = interactable;
        return group;
    }

    Button ButtonIn(CanvasGroup group, string name, Action action)
    {
        var button = Make<Button>(name, group);
        // Tests read this Animator's last trigger, for example Normal on the final-score buttons
        // once the end shows.
        button.gameObject.AddComponent<Animator>();
        onClick[button] = action;
        return button;
    }

    static Text Animated(Text text)
    {
        text.gameObject.AddComponent<Animator>();
        return text;
    }

    /// <summary>
    /// The sample count is the seconds times 1000, played at 1000 Hz, so length gives the seconds
    /// back: 1.5 becomes 1500 samples and reads 1.5 s.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
}
