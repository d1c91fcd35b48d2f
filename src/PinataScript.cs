/*
 * Shows pinata damage. Levels 1 and 2 turn on an overlay tk2d sprite with the matching damage
 * frame, and level 0 hides the overlay. Level 3 hides the overlay and replaces the pinata's own
 * SpriteRenderer sprite with the final-stage sprite. Other values are ignored.
 */
using UnityEngine;

public class PinataScript : MonoBehaviour
{
    const uint MaxDamageLevel = 3;

    public GameObject _damageSpriteObj;
    public Sprite _finalStageSprite;

    private tk2dSprite _damageSprite;

    void Start()
    {
        _damageSprite = _damageSpriteObj.GetComponent<tk2dSprite>();
        // Starts with the damage overlay hidden.
        SetDamageLevel(0);
    }

    void Update()
    {
    }

    public void SetDamageLevel(uint level)
    {
        switch (level)
        {
            case 0:
                _damageSpriteObj.SetActive(false);
                break;
            case 1:
                _damageSpriteObj.SetActive(true);
                _damageSprite.SetSprite("pinata_damage_1");
                break;
            case 2:
                _damageSpriteObj.SetActive(true);
                _damageSprite.SetSprite("pinata_damage_2");
                break;
            case 3:
                _damageSpriteObj.SetActive(false);
                GetComponent<SpriteRenderer>().sprite = _finalStageSprite;
                break;
            default:
                break;
        }
    }
}
