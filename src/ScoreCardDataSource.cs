/*
 * Supplies a TableView from the connector's scoreList, newest round first. For each row it
 * highlights the first of four players whose score rose over the previous entry.
 */
using UnityEngine;

public class ScoreCardDataSource : TableViewDataSource {

    public ServerConnector _serverConnector;
	// Use this for initialization
	void Start () {
	
	}

    void Awake()
    {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public override int NumberOfRows()
    {
        if (_serverConnector)
        {
            return _serverConnector.scoreList.Count;
        }
        return 0;
    }

    /// <summary>
    /// Row 0 maps to the last list entry. With 5 entries, row 0 shows round 4 and compares it with
    /// entry 3. Row 4 shows round 0, which has no earlier entry, so highlight stays -1.
    /// </summary>
    public override void UpdateRow(GameObject rowObject, int rowIndex)
    {
        ScoreCardRow row = rowObject.GetComponent<ScoreCardRow>();
        int listSize = _serverConnector.scoreList.Count;
        int highlight = -1;
        int[] thisRoundScore = _serverConnector.scoreList[listSize - 1 - rowIndex];
        if (listSize > 1 && listSize - 1 - rowIndex > 0)
        {
            int[] prevRoundScore = _serverConnector.scoreList[listSize - 1 - rowIndex - 1];
            for (int i = 0; i < 4; i++)
            {
                if (thisRoundScore[i] > prevRoundScore[i])
                {
                    highlight = i;
                    break;
                }
            }
        }
        row.SetRoundAndScores(listSize - 1 - rowIndex, thisRoundScore, highlight);
    }
}
