/*
 * During gameplay, when the chosen stage has IceObstacle set, puts ice blocks onto rows at a set
 * interval. The blocks are found by the "Ice" tag, sorted by name and handled as rows of four.
 * Update adds time only in the SELLING state. The SpawnIce coroutine waits for the interval and
 * then picks a row with no ice on it. ActivateIce pops that row's blocks in. IceObstacle calls
 * UpdateActivatedRowList when a block is disabled, so a row with no ice left can be picked again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IceController : MonoBehaviour
{
    /// <summary>
    /// Sorting by name ties list index to row: row r owns indices r*4 to r*4+3. This holds only if
    /// the names sort in row order.
    /// </summary>
    List<GameObject> _iceList;
    /// <summary>
    /// Rows that currently have ice on them. The list is created only for stages with IceObstacle.
    /// </summary>
    List<int> _currentActivateRowList;

    float _iceSpawnTime;

    float _currentSpawnTime;

    Tutorial _iceTutorial;

    void Awake()
    {
        _iceList = GameObject.FindGameObjectsWithTag("Ice").OrderBy(x => x.gameObject.name).ToList();
        foreach (var ice in _iceList)
        {
            ice.SetActive(false);
        }

        if (DataManager.choosenStageData.IceObstacle)
        {
            _iceSpawnTime = DataManager.choosenStageData.IceSpawnInterval;
            _currentActivateRowList = new List<int>();
            StartCoroutine(SpawnIce());
        }

        _iceTutorial = SceneTutorialManager.Instance.GetTutorial("Ice Tutorial");
    }

    /// <summary>
    /// A row is dropped only when none of its blocks is still active in the hierarchy.
    /// </summary>
    public void UpdateActivatedRowList(int row)
    {
        var anyMatch = _iceList.Select(ice => ice).Where(ice => ice.activeInHierarchy && ice.GetComponent<IceObstacle>().Row == row).Any();

        if (!anyMatch && _currentActivateRowList.Any(x => x == row))
        {
            _currentActivateRowList.Remove(row);
            Debug.Log("remove " + row);
        }
    }

    public void ActivateIce(int row)
    {
        // For example, row 2 covers indices 8 to 11.
        int start = row * 4;
        int end = row * 4 + 4;
        int count = 0;

        //check if any of them are already activated
        var anyMatch = _iceList.Select(ice => ice).Where(ice => ice.activeInHierarchy && ice.GetComponent<IceObstacle>().Row == row).Any();

        //apear tutorial first
        var anyMatchTutorial = DataManager.activeUser.TutorialList.Any(x => x == "Ice Tutorial");
        // Until the ice tutorial has been seen, the first spawn always uses row 0's blocks, and
        // row 0 is recorded as active below.
        if(anyMatchTutorial == false)
        {
            start = 0;
            end = 4;
            row = 0;
        }

        var iceSequence = LeanTween.sequence();
        for (int i = start; i<end; i++)
        {
            bool currentState = _iceList[i].activeInHierarchy;
            // If the row already has ice, only its inactive blocks are switched on.
            if (anyMatch)
            {
                if (!currentState)
                {
                    _iceList[i].SetActive(true);
                }
            }
            else
            {
                _iceList[i].SetActive(true);
            }
                
            //pop in effect
            if (!currentState)
            {
                var tempIce = _iceList[i];
                tempIce.transform.localScale = new Vector3(0, 0, 0);

                iceSequence.append(LeanTween.value(gameObject, (Vector3 val) => {
                    tempIce.transform.localScale = val;
                }, new Vector3(0, 0, 0), new Vector3(1, 1, 1), 0.2f).setDelay(count / 4.0f));
                count++;
            }
        }

        if (anyMatchTutorial == false)
        {
            // The tutorial is added to the end of the sequence, so it appears after the pop-ins.
            // Adding it to TutorialList makes it show only once.
            iceSequence.append(()=> {
                _iceTutorial.gameObject.SetActive(true);
                _iceTutorial.ShowTutorial(0.5f);
                DataManager.activeUser.TutorialList.Add("Ice Tutorial");
            });
        }

        if(_currentActivateRowList.Any(x => x == row) == false)
        {
            _currentActivateRowList.Add(row);
        }
    }

    // Update is called once per frame
    void Update()
    {
		if (GameController.Instance.gameplayState == GameController.GameplayState.SELLING)
        {
            // Spawn time counts only time spent in the SELLING state.
            _currentSpawnTime += Time.deltaTime;
        }
    }


    IEnumerator SpawnIce()
    {
        while(true)
        {
            yield return new WaitUntil(() => _currentSpawnTime >= _iceSpawnTime);

            // The timer is reset before the next row is picked, so each wait starts from zero.
            _currentSpawnTime = 0;

            int[] validRow = new int[] { 0, 1, 2, 3 };
            validRow = validRow.Except(_currentActivateRowList).ToArray();

			// If all four rows have ice, any row may be picked again.
			if (validRow.Length <= 0)
			{
				validRow = new int[] { 0, 1, 2, 3 };
			}

			int row = validRow[UnityEngine.Random.Range(0, validRow.Length)];

            ActivateIce(row);
        }
    }
}
