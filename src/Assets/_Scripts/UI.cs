/*
 * Keeps the score and level, shows the score and instruction texts, and drives the game's look as
 * the level changes. Each target hit adds 5 points. When the level derived from the score changes,
 * the ball graphics switch life stage and all targets are reskinned. The score also sets the
 * strength that Player passes to Ball.Fire.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    public Text ScoreText;
    public static UI inst;
    public BallGFXParent BGP;
    public int Score;
    public int Level;

    public Text InstructionsAlive;
    public Text InstructionsDead;
    public Text YouWon;
    public Text YouWonReplay;

    public Animation WinAnimation;

    // Start is called before the first frame update
    void Start()
    {
        inst = this;
        SetInstructions(false);
    }

    // Update is called once per frame
    void Update()
    {
        ScoreText.text = string.Format("Score: {0}", Score);
    }

    public void TargetHit()
    {
        this.Score += 5;

        // Integer division gives a new level every 50 points, that is every 10 hits; a Score of
        // 105 gives level 2.
        var nextLevel = Mathf.FloorToInt(Score / 50);

        if(nextLevel != Level)
        {
            Level = nextLevel;
            UpdateLevelState();
        }
    }

    public void Restart()
    {
        // Level is reset without calling UpdateLevelState; on restart the ball and the targets
        // reset their own graphics.
        this.Score = 0;
        this.Level = 0;
        this.SetInstructions(false);
    }

    public void UpdateLevelState()
    {
        this.UpdatePlayerState();
        this.UpdateTargetState();
    }

    void UpdatePlayerState()
    {
        // Levels 0 and 1 keep stage 0, 2 to 3 use stage 1, 4 to 6 stage 2, 7 to 12 stage 3, and 13
        // and above stage 4.
        if(Level <= 1)
        {
            BGP.SwitchTo(0);
            return;
        }

        if(Level <= 3)
        {
            BGP.SwitchTo(1);
            return;
        }

        if(Level <= 6)
        {
            BGP.SwitchTo(2);
            return;
        }

        if(Level <= 12)
        {
            BGP.SwitchTo(3);
            return;
        }

        BGP.SwitchTo(4);
    }

    void UpdateTargetState()
    {
        // The ids match Target.SetGraphic; levels above 12 use 6.
        int graphic = 0;

        if(Level <= 0)
        {
            graphic = 0;
        }
        else if(Level == 1)
        {
            graphic = 1;
        }
        else if(Level == 2)
        {
            graphic = 2;
        }
        else if(Level == 3)
        {
            graphic = 3;
        }
        else if(Level == 4)
        {
            graphic = 3;
        }
        else if(Level == 5)
        {
            graphic = 2;
        }
        else if(Level == 6)
        {
            graphic = 5;
        }
        else if(Level == 7)
        {
            graphic = 5;
        }
        else if(Level == 8)
        {
            graphic = 2;
        }
        else if(Level == 9)
        {
            graphic = 5;
        }
        else if(Level == 10)
        {
            graphic = 3;
        }
        else if(Level == 11)
        {
            graphic = 3;
        }
        else if(Level == 12)
        {
            graphic = 3;
        }
        else
        {
            graphic = 6;
        }
        
        TargetSpawner.inst.SetGraphics(graphic);
    }

    internal void HasWon()
    {
        this.YouWon.enabled = true;
        this.YouWonReplay.enabled = true;

        this.WinAnimation.Play();
    }

    internal float GetHeightOfFire()
    {
        // A score of 0 gives 1, and a score of 60 gives 3.
        return Score / 30.0f + 1.0f;
    }

    public void SetInstructions(bool isDead)
    {
        this.InstructionsAlive.enabled = !isDead;
        this.InstructionsDead.enabled = isDead;

        // Any instruction change hides the win texts, so a death or a restart clears an earlier
        // win message.
        this.YouWon.enabled = false;
        this.YouWonReplay.enabled = false;
    }
}
