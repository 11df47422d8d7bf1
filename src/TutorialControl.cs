/*
 * Runs the scripted tutorial board. Start places every chip on the grid once; Restart then resets
 * the player, recolors the board from a fixed color table with one firework chip, and shows the
 * first page. Each tap calls OnClickButton, which shows the page at pageIndex and advances it;
 * some pages make a color press themselves through OnClickColorButton, whose Process grows the
 * owned region, triggers a bonus chip reached and scores the step. The page list depends on
 * whether quest 1 is open, and going past its last page marks the tutorial complete and loads the
 * game scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class TutorialControl : MonoBehaviour
{
    [SerializeField]
    private TutorialPage tutorialPage;

    [SerializeField]
    private GameObject lineRainPrefab;

    /// <summary>
    /// Sibling component on this GameObject; Process uses it to show score pop-ups.
    /// </summary>
    private TutorialInterface tutorialInterface;

    private Grid grid;
    private ColorButtonManager colorButtonManager;
    private ChipManager chipManager;

    /// <summary>
    /// Index of the page the next ShowPage call displays; Restart sets it to 0 and each ShowPage
    /// call adds one once its case has finished.
    /// </summary>
    private int pageIndex;

    /// <summary>
    /// Public because TutorialInterface reads its Time, Score and Steps every frame to draw the
    /// HUD.
    /// </summary>
    public Player currPlayer;

    /// <summary>
    /// Color for each chip, applied by index in StartStage so chip i always gets entry i; it holds
    /// 64 entries and needs at least as many as chipManager.Chips. The scripted pages depend on it:
    /// entry 27, the firework chip, is Color0, the color pressed on page 9.
    /// </summary>
    private E_ColorType[] chipColors = new E_ColorType[]
    {
        E_ColorType.Color3,E_ColorType.Color3,E_ColorType.Color2,E_ColorType.Color5,E_ColorType.Color7,E_ColorType.Color7,E_ColorType.Color0,E_ColorType.Color5,
        E_ColorType.Color3,E_ColorType.Color3,E_ColorType.Color5,E_ColorType.Color2,E_ColorType.Color5,E_ColorType.Color7,E_ColorType.Color5,E_ColorType.Color2,
        E_ColorType.Color2,E_ColorType.Color2,E_ColorType.Color2,E_ColorType.Color5,E_ColorType.Color2,E_ColorType.Color5,E_ColorType.Color6,E_ColorType.Color7,
        E_ColorType.Color1,E_ColorType.Color5,E_ColorType.Color2,E_ColorType.Color0,E_ColorType.Color5,E_ColorType.Color1,E_ColorType.Color6,E_ColorType.Color1,
        E_ColorType.Color5,E_ColorType.Color7,E_ColorType.Color5,E_ColorType.Color5,E_ColorType.Color6,E_ColorType.Color5,E_ColorType.Color0,E_ColorType.Color5,
        E_ColorType.Color0,E_ColorType.Color5,E_ColorType.Color7,E_ColorType.Color2,E_ColorType.Color0,E_ColorType.Color6,E_ColorType.Color4,E_ColorType.Color2,
        E_ColorType.Color2,E_ColorType.Color4,E_ColorType.Color1,E_ColorType.Color0,E_ColorType.Color2,E_ColorType.Color5,E_ColorType.Color4,E_ColorType.Color5,
        E_ColorType.Color6,E_ColorType.Color5,E_ColorType.Color1,E_ColorType.Color5,E_ColorType.Color4,E_ColorType.Color4,E_ColorType.Color5,E_ColorType.Color0
    };

    /// <summary>
    /// Cell the owned region restarts from at the beginning of each stage.
    /// </summary>
    private Pos2 userStartChipPos = new Pos2(0, 0);

    /// <summary>
    /// Cells the player already owns; StartStage resets it to the start cell and each Process
    /// appends that step's finds, so within a stage it only grows.
    /// </summary>
    private List<Pos2> userChipPos = new List<Pos2>();

    /// <summary>
    /// Cells gained in the current step only; cleared at the start of each Process and used for the
    /// bonus check, sound choice and score.
    /// </summary>
    private List<Pos2> findChipPos = new List<Pos2>();

    /// <summary>
    /// Extra cells merged into findChipPos in Process, skipping any already there; cleared at the
    /// start of each Process.
    /// </summary>
    private List<Pos2> bonusChipPos = new List<Pos2>();

    /// <summary>
    /// Caps the frame rate at 30 and caches components; Awake runs before any Start or Update, so
    /// currPlayer exists before TutorialInterface.Update reads it.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 30;

        tutorialInterface = gameObject.GetComponent<TutorialInterface>();
        // The grid is found by the scene object name Grid; without such an object GetComponent is
        // called on null and Awake throws.
        grid = GameObject.Find("Grid").GetComponent<Grid>();

        currPlayer = new Player();

        colorButtonManager = gameObject.GetComponent<ColorButtonManager>();
        chipManager = gameObject.GetComponent<ChipManager>();
    }

    void Start()
    {
        // Color buttons send presses to OnClickColorButton, the same path the scripted pages use.
        colorButtonManager.SetClickButtonEvent(OnClickColorButton);

        for (int i = 0; i < chipManager.Chips.Length; i++)
        {
            // A chip's cell comes from its array index and is used for both its world position and
            // its grid slot, so the order of the chip array sets the board layout.
            chipManager.Chips[i].Pos = Pos2.Pars(i, Grid.CELL_COL);

            chipManager.Chips[i].transform.position = grid.GetCellPosition(chipManager.Chips[i].Pos);
            chipManager.Chips[i].BonusType = E_BonusType.None;
            chipManager.Chips[i].BoostType = E_BoostType.None;
            chipManager.Chips[i].IsClose = true;
            grid.SetChip(chipManager.Chips[i], Pos2.Pars(i, Grid.CELL_COL));
        }

        // Restart comes after every chip is registered in the grid, since Process later looks
        // chips up by cell.
        Restart();
    }

    /// <summary>
    /// Public restart: resets page position, score and time to Settings.TIME_MAX, then rebuilds the
    /// board and shows the first page.
    /// </summary>
    public void Restart()
    {
        AudioManager.Instance.PlayMusic(AudioCollection.Instance.gameMusicAudioClip, true);

        pageIndex = 0;
        currPlayer.Score = 0;
        currPlayer.Time = Settings.TIME_MAX;
        // StartStage and ShowPage run as separate coroutines, so with no delay the board is
        // rebuilt while the first page appears.
        StartCoroutine(StartStage(0f));
        StartCoroutine(ShowPage());
    }

    IEnumerator StartStage(float wait)
    {
        // Chips close before the wait and are reopened only after recoloring, at the end of the
        // coroutine.
        chipManager.CloseChips();
        yield return new WaitForSeconds(wait);

        AudioManager.Instance.PlaySound(AudioCollection.Instance.tranzitionAudioClip);
        // The owned region shrinks back to the single start cell, and the chosen color, steps and
        // time left are cleared for the new board.
        userChipPos.Clear();
        userChipPos.Add(userStartChipPos);
        currPlayer.ColorType = E_ColorType.None;
        currPlayer.Steps = 0;
        currPlayer.TimeLeft = 0;
        colorButtonManager.OpenColorButtons();

        // Every chip is recolored from chipColors by index and stripped of bonuses and boosts, so
        // the single bonus placed next is the only one on the board.
        for (int i = 0; i < chipManager.Chips.Length; i++)
        {
            chipManager.Chips[i].ColorType = chipColors[i];
            chipManager.Chips[i].BonusType = E_BonusType.None;
            chipManager.Chips[i].BoostType = E_BoostType.None;
            chipManager.Chips[i].IsClose = true;
        }
            
        // Chip 27 holds the firework; its color, Color0, is the one page 9 presses.
        chipManager.Chips[27].BonusType = E_BonusType.Firework;
        chipManager.OpenChips();

        yield break;
    }

    /// <summary>
    /// Shows the page for pageIndex, then advances it; cases that press a color first wait before
    /// showing text, so the board change plays out under the overlay.
    /// </summary>
    IEnumerator ShowPage()
    {
        // With quest 1 open, a three-page text-only version runs; otherwise the twelve-page guided
        // version with pointers and glows runs.
        if (QuestManager.Instance.GetQuest(1).IsOpen)
        {
            switch (pageIndex)
            {
                // Full-screen pages use a 768 by 1024 button, while pointer and glow stay hidden
                // on all three pages of this branch.
                case 0: tutorialPage.Show(new TutorialItem()
                    {
                        isShowPointer = false,
                        pointerPosition = new Vector3(-208, 194f),

                        isShowButton = true,
                        buttonPosition = new Vector3(0f, 0f),
                        buttonSize = new Vector2(768f, 1024f),

                        isShowGlow = false,
                        glowPosition = new Vector3(-226, 291f),

                        isShowText = true,
                        textPosition = new Vector3(0f, 123f),
                        text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "В этом режиме нужно набрать\nмаксимум очков" : "Collect as many points\nas you can at this game mode"
                    });
                    break;

                case 1: tutorialPage.Show(new TutorialItem()
                    {
                        isShowPointer = false,
                        pointerPosition = new Vector3(-208, 194f),

                        isShowButton = true,
                        buttonPosition = new Vector3(0f, 0f),
                        buttonSize = new Vector2(768f, 1024f),

                        isShowGlow = false,
                        glowPosition = new Vector3(-226, 291f),

                        isShowText = true,
                        textPosition = new Vector3(0f, 123f),
                        text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Каждый неиспользованный ход\nдает 3 секунды" :  "Every unused step gives you\n3 bonus seconds"
                    });
                    break;

                case 2: tutorialPage.Show(new TutorialItem()
                    {
                        isShowPointer = false,
                        pointerPosition = new Vector3(-208, 194f),

                        isShowButton = true,
                        buttonPosition = new Vector3(0f, 0f),
                        buttonSize = new Vector2(768f, 1024f),

                        isShowGlow = false,
                        glowPosition = new Vector3(-226, 291f),

                        isShowText = true,
                        textPosition = new Vector3(0f, 123f),
                        text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Продержись как можно дольше\nи попади в топ!" : "Try to do your best and get in top!"
                    });
                    break;

                // Past the last page the tutorial is marked complete and the game scene loads;
                // pageIndex still advances afterwards.
                default: Settings.IsTutorialComplete = true;
                    SceneControl.Instance.LoadScene(E_SceneID.Game);
                    break;
            }
        }
        else
        {
            switch (pageIndex)
            {
                case 0:
                    tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(-208, 194f),

                            isShowButton = true,
                            buttonPosition = new Vector3(0f, 0f),
                            buttonSize = new Vector2(768f, 1024f),

                            isShowGlow = true,
                            glowPosition = new Vector3(-226, 291f),

                            isShowText = true,
                            textPosition = new Vector3(0f, 123f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Игра начинается с этого угла" : "You start here"
                        });
                    break;

                // This page places an 80 by 80 button over one spot instead of a full-screen one;
                // the tap there leads to page 2, which performs the Color3 press itself.
                case 1:
                    tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(-178f, -337f),

                            isShowButton = true,
                            buttonPosition = new Vector3(-191f, -277f),
                            buttonSize = new Vector2(80f, 80f),

                            isShowGlow = true,
                            glowPosition = new Vector3(-190f, -276f),

                            isShowText = true,
                            textPosition = new Vector3(0f, -412f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Нажми здесь, чтобы перевернуть\nсоседние камни этого цвета" : "Click here to flip the\nadjacent stones of this color"
                        });
                    break;

                // The press runs before the page text so the flipped region is already visible;
                // pageIndex advances only after the 0.5 second wait.
                case 2: OnClickColorButton(E_ColorType.Color3);
                    yield return new WaitForSeconds(0.5f);

                    tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(206f, -339f),

                            isShowButton = true,
                            buttonPosition = new Vector3(193f, -278f),
                            buttonSize = new Vector2(80f, 80f),

                            isShowGlow = true,
                            glowPosition = new Vector3(193f, -279f),

                            isShowText = true,
                            textPosition = new Vector3(0f, -412f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Продумывай каждый ход заранее\nчтобы перевернуть больше камней" : "Great! Try thinking over\nyour steps to flip more stones"
                        });
                    break;

                // Second scripted press, with Color2, following the same press-then-wait order as
                // page 2.
                case 3: OnClickColorButton(E_ColorType.Color2);
                    yield return new WaitForSeconds(0.5f);

                    tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(196f, 306f),

                            isShowButton = true,
                            buttonPosition = new Vector3(0f, 0f),
                            buttonSize = new Vector2(768f, 1024f),

                            isShowGlow = false,

                            isShowText = true,
                            textPosition = new Vector3(0f, 223f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Это лимит по ходам без штрафа\nдля одного поля. Сейчас у тебя 21 ход" : "You have 21 steps\nto flip all stones"
                        });
                    break;

                case 4:
                    tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(134f, 306f),

                            isShowButton = true,
                            buttonPosition = new Vector3(0f, 0f),
                            buttonSize = new Vector2(768f, 1024f),

                            isShowGlow = false,

                            isShowText = true,
                            textPosition = new Vector3(0f, 223f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "За каждый неиспользованный ход,\nдается 3 бонусные секунды" : "For every unused step\nyou are getting 3 more seconds"
                        });
                    break;

                case 5:
                    tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(12f, 281f),

                            isShowButton = true,
                            buttonPosition = new Vector3(0f, 0f),
                            buttonSize = new Vector2(768f, 1024f),

                            isShowGlow = false,

                            isShowText = true,
                            textPosition = new Vector3(0f, 184f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Это время, когда оно закончится,\nты проиграешь. Всего 180 секунд" : "At the beginning\nyou have 180 seconds"
                        });
                    break;

                case 6:
                    tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(-138f, 306f),

                            isShowButton = true,
                            buttonPosition = new Vector3(0f, 0f),
                            buttonSize = new Vector2(768f, 1024f),

                            isShowGlow = false,

                            isShowText = true,
                            textPosition = new Vector3(0f, 223f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Это твои очки" : "This is your score"
                        });
                     break;
                
                case 7: tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(-18f, 33f),

                            isShowButton = true,
                            buttonPosition = new Vector3(0f, 0f),
                            buttonSize = new Vector2(768f, 1024f),

                            isShowGlow = true,
                            glowPosition = new Vector3(-32f, 96f),

                            isShowText = true,
                            textPosition = new Vector3(0f, -59f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Также на поле появляются\nбонусы в случайном порядке" : "There are also bonuses\nappearing randomly on the board"
                        });
                    break;

                // Like page 1, an 80 by 80 button marks one spot; the tap there runs page 9, which
                // presses Color0, the color of the firework chip.
                case 8: 
                    tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(-51f, -337f),

                            isShowButton = true,
                            buttonPosition = new Vector3(-63f, -276f),
                            buttonSize = new Vector2(80f, 80f),

                            isShowGlow = true,
                            glowPosition = new Vector3(-63f, -276f),

                            isShowText = true,
                            textPosition = new Vector3(0f, -412f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Переверни камень, чтобы активировать" : "Flip the bonus stone to activate it"
                        });
                    break;

                // Pressing Color0 can reach chip 27, whose firework recolors matching open chips;
                // the next text appears 1.5 seconds later.
                case 9: OnClickColorButton(E_ColorType.Color0);
                    yield return new WaitForSeconds(1.5f);

                    tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(-18f, 33f),

                            isShowButton = true,
                            buttonPosition = new Vector3(0f, 0f),
                            buttonSize = new Vector2(768f, 1024f),

                            isShowGlow = true,
                            glowPosition = new Vector3(-32f, 96f),

                            isShowText = true,
                            textPosition = new Vector3(0f, -59f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Отлично! Это был\nбонус “Волшебная палочка”" : "Great! That was\na “Magic Stick” bonus"
                        });
                    break;

                case 10:
                    tutorialPage.Show(new TutorialItem()
                        {
                            isShowPointer = true,
                            pointerPosition = new Vector3(-18f, 33f),

                            isShowButton = true,
                            buttonPosition = new Vector3(0f, 0f),
                            buttonSize = new Vector2(768f, 1024f),

                            isShowGlow = true,
                            glowPosition = new Vector3(-32f, 96f),

                            isShowText = true,
                            textPosition = new Vector3(0f, -59f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Всего в игре 3 вида бонусов. “Линия”,\n“Бомба” и “Волшебная палочка”" : "There are 3 types of bonuses.\n“Line”, “Bomb” and “Magic Stick”"
                        });
                    break;

                // Last page of the guided version; the next tap falls through to the default case.
                case 11: 
                    tutorialPage.Show(new TutorialItem()
                        { 
                            isShowPointer = false,
                                 
                            isShowButton = true,
                            buttonPosition = new Vector3(0f, 0f),
                            buttonSize = new Vector2(768f, 1024f),
                                 
                            isShowGlow = false,

                            isShowText = true,
                            textPosition = new Vector3(0f, 8f),
                            text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Нажмите, чтобы закончить обучение" : "Tap to finish tutorial"
                        });
                     break;
                
                default: Settings.IsTutorialComplete = true;
                    SceneControl.Instance.LoadScene(E_SceneID.Game);
                    break;
            }
        }

        // Runs only after the chosen case, including any wait, has finished.
        pageIndex++;
    }

    /// <summary>
    /// Public tap entry: plays the click sound and shows the next page.
    /// </summary>
    public void OnClickButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        StartCoroutine(ShowPage());
    }

    /// <summary>
    /// Handles a color press, whether from a color button or from a scripted page.
    /// </summary>
    void OnClickColorButton(E_ColorType colorType)
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        // All buttons reopen and then the pressed one closes, so only the current color is
        // unavailable; the index cast requires ColorButtons to be ordered by E_ColorType value.
        colorButtonManager.OpenColorButtons();
        colorButtonManager.ColorButtons[(int)colorType].Close();

        currPlayer.ColorType = colorType;
        Process();
    }

    /// <summary>
    /// Runs one step: finds newly matched cells, activates at most one bonus among them, adds them
    /// to the owned region, closes owned chips, and plays a sound and scores by how many were
    /// found.
    /// </summary>
    void Process()
    {
        // The step counter rises on every press, even one that finds nothing.
        currPlayer.Steps++;
     
        findChipPos.Clear();
        bonusChipPos.Clear();

        foreach (Pos2 pos in userChipPos)
        {
            // Grid receives both lists by reference and decides which neighbouring cells of the
            // pressed color go into findChipPos.
            grid.FindAroundChipPos(pos, currPlayer.ColorType, ref userChipPos, ref findChipPos);
        }

        foreach (var pos in findChipPos)
        {
            if (grid.GetChip(pos).BonusType != E_BonusType.None)
            {
                ActivationBonus(pos);
                // Only the first bonus chip among the finds is activated in a step.
                break;
            }
        }
            
        foreach (var pos in bonusChipPos)
        {
            if (!findChipPos.Contains(pos))
            {
                findChipPos.Add(pos);
            }
        }
        // The merged finds join the owned region, so later steps search from them too.
        userChipPos.AddRange(findChipPos);

        // Sound tier by cells found: 7 or more, 4 to 6, 1 to 3, and none for 0; for example 5
        // finds plays close2AudioClip.
        if (findChipPos.Count > 6)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.close3AudioClip);
        }
        else if (findChipPos.Count > 3)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.close2AudioClip);
        }
        else if (findChipPos.Count > 0)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.close1AudioClip);
        }

        // Every owned chip whose IsClose is false gets Close called, this step's finds included.
        foreach (Pos2 pos in userChipPos)
        {
            ChipObject chipObject = grid.GetChip(pos);

            if (chipObject.IsClose == false)
            {
                chipObject.Close();
            }
        }

        // Ten points per found cell: 5 finds give 50, shown as +50 at the last found cell; the
        // score > 0 check keeps that index valid when nothing was found.
        int score = 10 * findChipPos.Count;

        if (score > 0)
        {
            currPlayer.Score += score;
            tutorialInterface.ShowPopUpDigit(grid.GetCellPosition(findChipPos[findChipPos.Count - 1]), "+" + score, null);
        }
    }

    /// <summary>
    /// Plays the bonus sound and applies the bonus at bonusPos; only Firework has an effect here,
    /// while every type gets ActivateBonus on its chip.
    /// </summary>
    private void ActivationBonus(Pos2 bonusPos)
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.bounsAudioClip);
        ChipObject chipObject = grid.GetChip(bonusPos);
        E_BonusType bonusType = grid.GetChip(bonusPos).BonusType;
        switch (bonusType)
        {
            case E_BonusType.Firework:
                foreach (var chip in chipManager.Chips)
                {
                    // Targets open chips with the bonus chip's color that this step has not found;
                    // the bonus chip itself is among the finds, so it is skipped.
                    if (chip.IsClose == false && chip.ColorType == chipObject.ColorType && !findChipPos.Contains(chip.Pos))
                    {
                        CreateLineRain(grid.GetCellPosition(bonusPos), chip.transform.position);
                        // Each target gets a line effect from the bonus cell and is recolored to
                        // Color5, but is not added to findChipPos, so this step neither owns nor
                        // scores it.
                        chip.ReplaceColorType(E_ColorType.Color5, 0.6f);
                    }
                }
                break;
        }

        chipObject.ActivateBonus();
    }

    /// <summary>
    /// Spawns a pooled line effect, stretched and rotated to span from one point to the other.
    /// </summary>
    void CreateLineRain(Vector3 from, Vector3 to)
    {
        Vector3 scale = Vector3.one;
        // Scale is distance plus 64, over 850: an 786-unit span gives scale 1, a 186-unit span
        // about 0.29.
        scale.x = scale.y = (Vector3.Distance(from, to) + 64f) / 850f;
        Vector3 angle = Vector3.zero;
        // Vector3.Angle returns an unsigned 0 to 180 degrees, so the sign flips when the target is
        // lower: from (0,0) to (0,-100) gives 90, turned into -90.
        angle.z = Vector3.Angle(Vector3.right, to - from);

        if (to.y < from.y)
        {
            angle.z *= -1f;
        }

        GameObject lineRain = TrashMan.spawn(lineRainPrefab);
        // The effect is centered halfway between the two points.
        lineRain.transform.localPosition = Vector3.Lerp(from, to, 0.5f);
        lineRain.transform.localScale = scale;
        lineRain.transform.Rotate(angle);
    }
}
