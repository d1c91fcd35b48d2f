using UnityEngine;
using System.Collections;

namespace MelriRia
{
  /// <summary>
  /// this class is responsible for climbing over the chapters
  /// </summary>
  public class PandaTrailScrollComponent : MonoBehaviour
  {
    // climbing
    private Vector2 m_CurrentSwipe = Vector2.zero;
    /// <summary>
    /// Holds the previous frame's screen point so each frame's world delta is current minus last;
    /// it is updated at the end of every Update, swiping or not.
    /// </summary>
    private Vector2 m_LastSwipe = Vector2.zero; 
    private bool m_SwipeActive = false;

    // refrences
    public GameObject activeChapters;
    public GameObject anchorPoint;
    public PandaTrailManager trailManager;
    public PandaTrailTouchRecognizer touchEnabler;

    // scroll boundaries
    private float saftyYBuffer = 400f;
    private float chapterGenerationSaftyBuffer = 20f;

    // scroll momentum simulation
    private Vector2 scrollMomentVector = Vector2.zero;
    private Vector2 scrollMomentAtRelease = Vector2.zero;
    /// <summary>
    /// Fraction of momentum removed per second; at 60 fps each frame keeps about 1 - 5/60, roughly
    /// 92%, so a flick fades out within about a second.
    /// </summary>
    private float scollMomentResistance = 5f;



    /// <summary>
    /// Touch input wins over the mouse when any finger is down; only the first touch is read.
    /// </summary>
    void Update()
    {
      // When you only have one finger touching the screen
      if (Input.touches.Length > 0)
      {
        // set current interpertation of swipe to be the current touch
        m_CurrentSwipe = Input.GetTouch(0).position;
        // set the fact that the player is currently swiping
        m_SwipeActive = Input.GetTouch(0).phase == TouchPhase.Moved;
      }
      else
      {
        // set current interpertation of swipe to be the mouse position
        m_CurrentSwipe = Input.mousePosition;
        // set the fact that the player is currently swiping
        m_SwipeActive = Input.GetMouseButton(0);
      }

      
      // while swiping
      if(m_SwipeActive)
      {
        // if swipe is allowed
        if(touchEnabler.allowTouchScroll)
        {
          // full substraction of last swipe and current swipe, for dynamic speed
          RaycastHit currentHit;
          // Both points are raycast into the world so the delta is in world units, not pixels, and
          // matches the chapter holder's coordinates.
          var currnetRay = Camera.main.ScreenPointToRay(m_CurrentSwipe);
          
          RaycastHit lastHit;
          var lastRay = Camera.main.ScreenPointToRay(m_LastSwipe);

          // if you still holding the scroll damage area
          if (Physics.Raycast(currnetRay, out currentHit) &&
              Physics.Raycast(lastRay, out lastHit) && 
            touchEnabler.touchCollider == currentHit.collider &&
            touchEnabler.touchCollider == lastHit.collider)
          {
            Vector2 currentVect = new Vector2();
            currentVect.x = currentHit.point.x;
            currentVect.y = currentHit.point.y;

            Vector2 lastVect = new Vector2();
            lastVect.x = lastHit.point.x;
            lastVect.y = lastHit.point.y;

            // Only the y component is used by OnScrollDelta; x is carried along but ignored.
            scrollMomentAtRelease = currentVect - lastVect;
            // reset scroll momentum on user scroll
            scrollMomentVector = scrollMomentAtRelease;
            // scroll
            OnScrollDelta(scrollMomentVector);
          }
        }
      }
      else
      {        
        // get scroll momentum for x frames still moving
        scrollMomentVector = scrollMomentVector - (scrollMomentVector*scollMomentResistance*Time.deltaTime);
        // check if in border for a safe stop
        if(!checkScrollValidity(scrollMomentVector.y))
        {
          // avoid from continuing to scroll
          scrollMomentVector = Vector2.zero;
        }
        // scroll by scroll momentum
        OnScrollDelta(scrollMomentVector);
      }      

      // update last screen touch point
      m_LastSwipe = m_CurrentSwipe;
    }

    /// <summary>
    /// on scroll by swipe delta, move chapter holder to keep visual scroll
    /// </summary>
    private void OnScrollDelta(Vector2 delta)
    {
      // get refrence for current active chapter position
      var activeChapterPosition = activeChapters.transform.position;

      // Only y moves; x and z of the holder are kept as they are.
      var newChapterHolderPosition = new Vector3(activeChapterPosition.x,
                                                 activeChapterPosition.y + delta.y,
                                                 activeChapterPosition.z);

      // check if there is need to scroll more
      if(checkScrollValidity(delta.y))
      {
        // on scroll check if chapter generation is needed       
        tryToGenerateNewChapterAccordingToScroll(delta.y);
        // update chapter holder position
        activeChapters.transform.position = newChapterHolderPosition;
      }
    }

    /// <summary>
    /// this function checks scoll validity in all circumstances
    /// </summary>
    private bool checkScrollValidity(float deltaY)
    {
      // if scroll holder is in the vertical boundaries of the middle chapter
      if(trailManager.checkIfFirstChapter(trailManager.middleChapterObject) ||
        trailManager.checkIfLastChapter(trailManager.middleChapterObject))
      {
        // check if trying to scroll out of boundaries
        float anchorPointY = anchorPoint.transform.position.y;
        // get upper and lower positions for chapter

        // on first chapter
        if(trailManager.checkIfFirstChapter(trailManager.middleChapterObject))
        {
          // Bounds are world y values, so adding deltaY predicts where the bound lands after this
          // move.
          float lowerBoundY = trailManager.middleChapterObject.GetComponent<PandaTrailChapter>().getChapterLowerBound();
          float nextLowerBoundY = lowerBoundY + deltaY; 
          // if next delta vector leads to impossible vertical location block it
          if(anchorPointY - nextLowerBoundY < saftyYBuffer) return false;
        }
        // on last chapter
        else if(trailManager.checkIfLastChapter(trailManager.middleChapterObject))
        {
          // On the last chapter the upper bound must stay at least saftyYBuffer above the anchor,
          // or the move is refused.
          float upperBoundY = trailManager.middleChapterObject.GetComponent<PandaTrailChapter>().getChapterUpperBound();
          float nextUpperBoundY = upperBoundY + deltaY; 
          // if next delta vector leads to impossible vertical location block it
          if(nextUpperBoundY - anchorPointY < saftyYBuffer) return false;
        }
      }

      // return true on safe validation
      return true;
    }

    /// <summary>
    /// generates a chapter above or under the middle chapter when the scroll passes its bounds
    /// </summary>
    private void tryToGenerateNewChapterAccordingToScroll(float deltaY)
    {
      // Generation compares against the anchor plus or minus chapterGenerationSaftyBuffer so a
      // chapter is only added once the middle chapter is clearly past the anchor.
      float anchorPointY = anchorPoint.transform.position.y;
      var middleChapterScript = trailManager.middleChapterObject.GetComponent<PandaTrailChapter>();
      float lowerBoundY = middleChapterScript.getChapterLowerBound();
      float upperBoundY = middleChapterScript.getChapterUpperBound();

      // middle chapter scrolled up past the anchor
      if(lowerBoundY + deltaY > anchorPointY + chapterGenerationSaftyBuffer)
      {
        // Only one chapter is generated per call, even if deltaY crosses more than one chapter.
        trailManager.generateChapterUnder();
      }
      // middle chapter scrolled down past the anchor
      else if(upperBoundY + deltaY < anchorPointY - chapterGenerationSaftyBuffer)
      {
        trailManager.generateChapterAbove();
      }
    }

    ////////////////////////////////////////////////////////////////////////////////
    // SCROLL-TO-NODE
    ////////////////////////////////////////////////////////////////////////////////    

    public void adjustViewAccordingToLastPlayedNode(int lastPlayedNodeIndex)
    {
      // Vector3.zero doubles as "not found", so a node sitting exactly at the world origin is
      // treated as missing and no scroll happens.
      Vector3 lastPlayedPosition = Vector3.zero;
      
      // scan nodes for the specified ID
      var chapterObjScript = trailManager.middleChapterObject.GetComponent<PandaTrailChapter>();

      // All nodes are scanned with no break, so if IDs repeat the last match wins.
      foreach(PandaTrailNode node in chapterObjScript.chapterNodes)
      {
        // if last played node ID has been found
        if(node.getNodeID() == lastPlayedNodeIndex) lastPlayedPosition = node.gameObject.transform.position;
      }

      // make a decision according to node search
      if(lastPlayedPosition != Vector3.zero) {
      //move view to show it
        float lastPlayedPositionY = lastPlayedPosition.y;

        // Only the middle chapter is searched; a node in another chapter leaves the view
        // unchanged.
        tryToAdjustView(lastPlayedPositionY);
      }
      else {
      // otherwise don't scroll
        return;
      }
    }

    /// <summary>
    /// Moves in 1-unit steps so each step gets its own bound check and chapter generation; a
    /// distance of 250.4 gives 251 steps.
    /// </summary>
    private void tryToAdjustView(float nodeYLocation)
    {
      // center of the screen
      float anchorPointY = anchorPoint.transform.position.y;

      // distance from that center
      float absDistance = Mathf.Abs(anchorPointY - nodeYLocation);
      // direction multiplier
      int dirMulti = 1;
      if(nodeYLocation > anchorPointY)
      {
        // A node above the anchor means the holder must move down to bring it to the anchor.
        dirMulti = -1;
      }
      // scroll towards the destenation bit by bit
      for(int i = 0; i<absDistance; i++)
      {
        // Vector2.one is used, but only its y is applied; each step is validated, so steps past a
        // bound are dropped while the loop keeps running.
        OnScrollDelta(Vector2.one*dirMulti);
      }
    }


    /// <summary>
    /// Tweens the holder so the given position reaches the anchor y, clamped at the first and last
    /// chapters, and yields until the tween time has passed.
    /// </summary>
    public IEnumerator focusOnNodePositionRoutine(Vector3 positionToGoTo, int targetChapterID)
    {

      float maxScrollTime = 1f;

      // Positive when the target is above the anchor; the sign is flipped below so the holder
      // moves the opposite way.
      float deltaY = positionToGoTo.y - anchorPoint.transform.position.y;
      float durationForTween = 1f;

      var currentPosition = activeChapters.transform.position;
      deltaY = Mathf.Abs(deltaY);
      
      if(positionToGoTo.y > anchorPoint.transform.position.y)
      {
        deltaY = deltaY * (-1f);
      } 

      // If the move would cross the outer buffer of the first or last chapter, the holder instead
      // snaps to the nearest allowed end position.
      if(checkScrollValidityForAutoScroll(deltaY, targetChapterID))
      {
        if(deltaY != 0)
        {
          // on scroll check if chapter generation is needed       
          tryToGenerateNewChapterAccordingToScroll(deltaY);

          // calculate time for scroll, 0.005f is scroll time offset per pixel
          durationForTween = 0.005f*Mathf.Abs(deltaY);
          // Duration is 0.005 s per unit, capped at one second; 120 units takes 0.6 s and anything
          // from 200 units up takes 1 s.
          if(durationForTween > maxScrollTime) durationForTween = maxScrollTime;

          // scroll to destenation
          Go.addTween(activeChapters.transform.positionTo(durationForTween,
            new Vector3(currentPosition.x,
                        currentPosition.y + deltaY,
                        currentPosition.z), false));
        }
      }
      else if(targetChapterID == 0)
      {
        // calculate the position needed for the final first chapter
        float newPositionY;
        // A loaded previous chapter is used as the reference for the lower end; otherwise the
        // middle chapter is.
        if(trailManager.previousChapterObject != null)
        {
          // Target is relative to the holder's local position, placing the lower bound
          // saftyYBuffer below the anchor.
          newPositionY = anchorPoint.transform.position.y - (trailManager.previousChapterObject.GetComponent<PandaTrailChapter>().getChapterLowerBound() + saftyYBuffer);
        }
        else 
        {
          newPositionY = anchorPoint.transform.position.y - (trailManager.middleChapterObject.GetComponent<PandaTrailChapter>().getChapterLowerBound() + saftyYBuffer);
        }

        // A zero target means no tween; the wait below then finishes at once.
        if(newPositionY != 0)
        {
          // calculate learping time
          durationForTween = Mathf.Abs(newPositionY)*0.005f;
          if(durationForTween > maxScrollTime) durationForTween = maxScrollTime;

          // tween to the final position
          Go.addTween(activeChapters.transform.positionTo(durationForTween, new Vector3(0f, newPositionY, 0f), true));
        }
        else
        {
          durationForTween = 0f;
        }
      }
      else if(targetChapterID == trailManager.trailData.chapters.Length - 1)
      {
        // calculate the position needed for the final last chapter
        float newPositionY;
        // A loaded next chapter is used as the reference for the upper end; otherwise the middle
        // chapter is.
        if(trailManager.nextChapterObject != null)
        {
          // Relative move placing the upper bound saftyYBuffer above the anchor.
          newPositionY = anchorPoint.transform.position.y - (trailManager.nextChapterObject.GetComponent<PandaTrailChapter>().getChapterUpperBound() - saftyYBuffer);
        }
        else 
        {
          newPositionY = anchorPoint.transform.position.y - (trailManager.middleChapterObject.GetComponent<PandaTrailChapter>().getChapterUpperBound() - saftyYBuffer);
        }
        

        if(newPositionY != 0)
        {
          // calculate learping time
          durationForTween = Mathf.Abs(newPositionY)*0.005f;
          if(durationForTween > maxScrollTime) durationForTween = maxScrollTime;

          // tween to the final position
          Go.addTween(activeChapters.transform.positionTo(durationForTween, new Vector3(0f, newPositionY, 0f), true));
        }
        else
        {
          durationForTween = 0f;
        }
      }      

      // wait for learping to finish
      yield return new WaitForSeconds(durationForTween);
    }

    /// <summary>
    /// Same buffer rule as checkScrollValidity, but picks the chapter by target ID and a loaded
    /// neighbour rather than by the middle chapter.
    /// </summary>
    private bool checkScrollValidityForAutoScroll(float deltaY, int targetChapterID)
    {
      // if scroll destenation is in the vertical boundaries of the first or last chapter
      if(targetChapterID == 0 || targetChapterID == trailManager.trailData.chapters.Length - 1)
      {
        // check if trying to scroll out of boundaries
        float anchorPointY = anchorPoint.transform.position.y;
        // get upper and lower positions for chapter

        // for first chapter
        if(targetChapterID == 0)
        {
          float lowerBoundY;
          // on first chapter
          if(trailManager.previousChapterObject != null)
          {
            lowerBoundY = trailManager.previousChapterObject.GetComponent<PandaTrailChapter>().getChapterLowerBound();
          }
          // on second or third chapter
          else
          {
            lowerBoundY = trailManager.middleChapterObject.GetComponent<PandaTrailChapter>().getChapterLowerBound();
          }

          float nextLowerBoundY = lowerBoundY + deltaY; 
          
          // if next delta vector leads to impossible vertical location block it
          if(anchorPointY - nextLowerBoundY < saftyYBuffer) return false;
        }
        // for last chapter
        else if(targetChapterID == trailManager.trailData.chapters.Length - 1)
        {
          float upperBoundY;
          // on last chapter
          if(trailManager.nextChapterObject != null)
          {
            upperBoundY = trailManager.nextChapterObject.GetComponent<PandaTrailChapter>().getChapterUpperBound();            
          }
          // on second to last chapter
          else
          {
            upperBoundY = trailManager.middleChapterObject.GetComponent<PandaTrailChapter>().getChapterUpperBound();
          }
          // Refused when the upper bound would come closer than saftyYBuffer above the anchor.
          float nextUpperBoundY = upperBoundY + deltaY;

          // if next delta vector leads to impossible vertical location block it
          if(nextUpperBoundY - anchorPointY < saftyYBuffer) return false;
        }      
      }
    
      // return true on safe validation
      return true;
    }
  }
}
