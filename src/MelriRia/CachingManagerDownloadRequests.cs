/*
 * Three parallel lists where each index holds one waiting caller's sender, completion callback and
 * failure callback for a URL.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class CachingManagerDownloadRequests
    {
        public List<System.Object> sender = new List<System.Object>();
        public List<Action<Texture2D, System.Object>> onCompletes = new List<Action<Texture2D, System.Object>>();
        public List<Action<System.Object>> onFailures = new List<Action<System.Object>>();
    }
}
