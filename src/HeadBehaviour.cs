/*
 * Shows the head sprite chosen in the save. Initialize registers this component on the main
 * character's data and then applies the sprite. Refresh looks up the saved ActiveHead id among the
 * configured items and keeps the current sprite when no item matches.
 */
using System.Collections.Generic;
using UltimateFishmaster.UI;
using UnityEngine;

namespace UltimateFishmaster
{
    public class HeadBehaviour : MonoBehaviour
    {
        [SerializeField]private List<ItemImage> _heads;

        [SerializeField] private SpriteRenderer _spriteRenderer;

        public void Initialize()
        {
            Main.Instance.Data.MainCharacter.Data.Head = this;
            Refresh();
        }

        public void Refresh()
        {
            var id = Main.Instance.Save.GameData.ActiveHead;
            var item = _heads.Find( head => head.Id == id );
            if ( item != null )
            {
                _spriteRenderer.sprite = item.Sprite;
            }
        }
    }
}
