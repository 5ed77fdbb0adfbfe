/*
 * Base for the ScriptableObject balance tables. Each table holds a named list of id-keyed entries,
 * which Parse fills from a JSON array and Get searches by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public abstract class BalanceTableBase<T> : ScriptableObject, IBalanceTable<T> where T : TableEntity
    {
        [SerializeField] private string _name;

        [SerializeField] protected List<T> list = new List<T>();
        public IEnumerable<T> List => list;

        public string GetName() { return _name; }

        public BalanceTableBase<T> SetName( string name )
        {
            _name = name;
            return this;
        }

        /// <summary>
        /// Returns the first entry with a matching id, or null when none matches.
        /// </summary>
        public virtual T Get( string id ) { return list.Find( item => item.id == id ); }

        public virtual void Parse( string json )
        {
            var arr = GSFUJsonHelper.JsonArray<T>( json );
            foreach ( var entity in arr )
            {
                // Because an id already present is skipped, the first occurrence wins and parsing
                // the same JSON twice adds nothing.
                if ( list.Exists( item => item.id == entity.id ) )
                {
                    continue;
                }

                if ( entity.IsComment )
                {
                    continue;
                }

                list.Add( entity );
            }
        }
    }
}
