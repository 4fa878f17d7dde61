/*
 * Base for bonus chances. CheckSelection draws a random value and selects the chance when the
 * value falls below the current game mode's percentage plus any extra percentage. Subclasses
 * override the description and the turn and goal hooks, which do nothing here.
 */
using System;

[Serializable]
public class Chance
{
    protected int _chanceTypeID;
    public float[] _selectionPercentages; // 상황이 잡히계 되는 확률을 설정한다.        
    protected float _additionPercentage;


    public int chanceTypeID
    {
        get { return _chanceTypeID; }        
        set { _chanceTypeID = value; }
    }

    public float additionPercentage
    {
        set { _additionPercentage = value; }
    }


    public virtual bool CheckSelection()
    {
        float percentage = UnityEngine.Random.value;
        percentage = UnityEngine.Mathf.Max(0.0f, percentage);


        // Indexed by modeID, so the array needs an entry for every mode; 0.2 plus an extra 0.1
        // selects about 30% of the time.
        if (percentage < _selectionPercentages[GameManager.instance.curGameMode.modeID] + _additionPercentage)
        {
            return true;
        }

        return false;
    }

    public virtual void OnUnselected()
    {        
    }

    public virtual string GetDescription()
    {
        return string.Empty;
    }


   

    public virtual void OnNewTurn()
    {

    }

    public virtual void OnGoalSucceeded()
    {
        
    }

    public virtual void OnGoalFailed()
    {
    }


}
