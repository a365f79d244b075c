/*
 * An entity that registers itself in the global EntityDatabase with its inspector-set tags when
 * play starts. It also runs in the editor. There Awake does nothing, and Update keeps NUF_ELEMENT
 * in the tag list so that EnableNUFEntityAction's filter matches the entity.
 */
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.NUF
{
    
    [ExecuteInEditMode]
    public class NUFMonoBehaviourEntity : MonoBehaviourEntity
    {
        [SerializeField]
        [ConstantTag(typeof(string), typeof(EntityTags))]
        private List<string> nufEntityTags = new List<string>();

        protected override void Awake()
        {
    
            // Registration happens only in play mode; in the editor Awake returns before
            // base.Awake.
            if(!Application.isPlaying)
            {
                return;
            }
            
            base.Awake();
            InitializeEntity(GlobalServiceLocator.Instance.Get<EntityDatabase>(), nufEntityTags.ToArray());
        }

        protected void Update()
        {
            if(!Application.isPlaying)
            {
                if (!nufEntityTags.Contains("NUF_ELEMENT"))
                {
                    nufEntityTags.Add("NUF_ELEMENT");
                }
        
                if (nufEntityTags.Count == 1)
                {
                    nufEntityTags.Add("NUF_ELEMENT");
                }
            }
            
        }

    }
}
