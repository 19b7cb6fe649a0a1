/*
 * A scenery counterpart of LevelElement. It joins LevelElementManager's scenery list in Awake,
 * leaves it in OnDestroy, and saves and loads its transform and parameter dictionary through
 * ElementSerializable. Its setter keeps no snapshot and runs the load hook whether or not
 * parameters are present.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Levels
{
    public class NestedLevelElement : SerializableTransform
    {
        #region Fields

        [HideInInspector]
        public string elementPath;
        
        protected Dictionary<object, object> elementParameters;
        #endregion //Fields

        #region Properties

        public LevelElementSerializable ElementSerializable
        {
            get
            {
                LevelElementSerializable data = new LevelElementSerializable();
                
                data.TransformValue = this.TransformValue;
                
                // Subclasses fill elementParameters in this hook; it stays null unless they create
                // it or a load supplied one.
                ElementParametersSaving();
                data.ElementParameters = elementParameters;
                return data;
            }
            set
            {
                this.TransformValue = value.TransformValue;
                elementParameters = value.ElementParameters;
                
                // Called even when ElementParameters is null, so overrides must handle a null
                // dictionary.
                ElementParametersLoaded();
            }
        }
        #endregion //Properties

        #region UNITY API - BEHAVIOUR
        protected virtual void ElementParametersSaving()
        {
            
        }
        
        protected virtual void ElementParametersLoaded()
        {
        }

        protected virtual void Awake()
		{
			LevelElementManager.Instance.RegisterClient(this);
		}

		protected virtual void OnDestroy()
		{
			LevelElementManager.Instance.RemoveClient(this);
		}

		#endregion

		#region Public API
		public virtual void ResetObjectState()
		{

		}
        #endregion //Public API

    }
}
