/*
 * A score board whose Score setter stores the value and rewrites the TextMeshPro text on each
 * assignment, so callers can simply add to Score.
 */
using TMPro;
using UnityEngine;

public class StopToMatchScoreBoard : MonoBehaviour
{
  public TextMeshPro _scoreText;
  private int _score;

  public int Score
  {
    get
    {
      return this._score;
    }
    set
    {
      this._score = value;
      this._scoreText.text = this._score.ToString();
    }
  }

  private void Start()
  {
  }

  private void Update()
  {
  }
}
