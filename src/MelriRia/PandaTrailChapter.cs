/*
 * Groups the nodes of one trail chapter and passes their clicks upward. Start subscribes to each
 * node's onNodeClick, and every click is raised again through onChapterNodeClick along with the
 * chapter itself, so a listener learns both the chapter and the node. Layout queries return the
 * chapter's vertical extent from its background sprite bounds, and the world y of two attachment
 * objects. Node lookups scan chapterNodes in order by node ID.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class PandaTrailChapter : MonoBehaviour
    {
        public Action<PandaTrailChapter, PandaTrailNode> onChapterNodeClick;
        public SpriteRenderer chapterBackgroundImage;
        public List<PandaTrailNode> chapterNodes;
        public GameObject upperAttachmentPoint;
        public GameObject lowerAttachmentPoint;
        [SerializeField]
        private int chapterID;
        /// <summary>
        /// Subscriptions happen only in Start, so nodes added to chapterNodes afterwards are not
        /// wired to this chapter.
        /// </summary>
        void Start()
        {
            foreach (PandaTrailNode node in chapterNodes)
            {
                node.onNodeClick += onNodeClick;
            }
        }
        public float getChapterYHalfHeight()
        {
            return chapterBackgroundImage.bounds.extents.y;
        }
        /// <summary>
        /// Treats the transform's y as the vertical centre of the background: at y 100 with a half
        /// height of 50, this returns 150 and the lower bound below returns 50.
        /// </summary>
        public float getChapterUpperBound()
        {
            return chapterBackgroundImage.bounds.extents.y + gameObject.transform.position.y;
        }
        public float getChapterLowerBound()
        {
            return gameObject.transform.position.y - chapterBackgroundImage.bounds.extents.y;

        }
        public float getUpperAttachmentPointYValue()
        {
            return upperAttachmentPoint.transform.position.y;
        }
        public float getLowerAttachmentPointYValue()
        {
            return lowerAttachmentPoint.transform.position.y;
        }
        public int getChapterID()
        {
            return chapterID;
        }
        public void onNodeClick(PandaTrailNode trailNode)
        {
            if (onChapterNodeClick != null)
            {
                onChapterNodeClick(this, trailNode);
            }
        }
        /// <summary>
        /// Returns -1 when chapterNodes is empty; otherwise it returns the largest ID, whatever the
        /// list order.
        /// </summary>
        public int getHighestNodeID()
        {
            int highestNodeID = -1;
            foreach (PandaTrailNode node in chapterNodes)
            {
                int nodeID = node.getNodeID();
                if (nodeID > highestNodeID)
                {
                    highestNodeID = nodeID;
                }
            }
            return highestNodeID;
        }
        /// <summary>
        /// Returns the first node whose ID matches, or null when none does.
        /// </summary>
        public PandaTrailNode getNodeFromIDInChapter(int nodeID)
        {
            foreach (PandaTrailNode node in chapterNodes)
            {
                if (node.getNodeID() == nodeID)
                {
                    return node;
                }
            }
            return null;
        }
    }
}
