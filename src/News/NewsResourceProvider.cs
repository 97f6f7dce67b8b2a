/*
 * Unity component that maps a news item's exact type to a sprite and a color for display, using
 * sprites assigned in the inspector. Both lookup tables are built lazily on the first call to
 * either getter. Damage-and-destroy items have no sprite entry and pick one of two sprites by
 * damage type; any other unknown type gets the coin sprite or black, and an error is logged.
 */
using System;
using System.Collections.Generic;
using DataObjects.Player.Data.News;
using BoardKings.Mingleboard.Data;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.News
{
    public class NewsResourceProvider : MonoBehaviour
    {
        [SerializeField]
        private Sprite _coin;
        [SerializeField]
        private Sprite _damage;
        [SerializeField]
        private Sprite _destroy;
        [SerializeField]
        private Sprite _invite;
        [SerializeField]
        private Sprite _jail;
        [SerializeField]
        private Sprite _occupy;
        [SerializeField]
        private Sprite _piggy;
        [SerializeField]
        private Sprite _plusCoin;
        [SerializeField]
        private Sprite _dice;
        [SerializeField]
        private Sprite _train;
        
        /// <summary>
        /// Keyed by exact runtime type, so a subclass of a listed type isn't matched and falls back
        /// to the default.
        /// </summary>
        private Dictionary<Type, Sprite> _spriteMap;
        private Dictionary<Type, Color> _colorMap;

        private void InitializeMapsIfNeeded()
        {
            // Built once; later calls reuse the maps, so sprites swapped on the component
            // afterwards are not picked up.
            if (_spriteMap != null && _colorMap != null)
            {
                return;
            }

            // DamageDestroyNewsItem has no entry here, so GetIcon reaches its damage-type branch;
            // both steal item types share the piggy sprite.
            _spriteMap = new Dictionary<Type, Sprite>
            {
                {typeof(OccupyBuildingNewsItem), _occupy},
                {typeof(BoardUnderAttackNewsItem), _train},
                {typeof(PiggyBankStealNewsItem), _piggy},
                {typeof(RemotePlayerJailedNewsItem), _jail},
                {typeof(InviterRewardNewsItem), _invite},
                {typeof(CarrotKingStealNewsItem), _piggy}
            };

            _colorMap = new Dictionary<Type, Color>
            {
                {typeof(OccupyBuildingNewsItem), new Color(0.72156864f, 0.16078432f, 0.6666667f)},
                {typeof(DamageDestroyNewsItem), new Color(0.8784314f, 0.3529412f, 0.25882354f)},
                {typeof(BoardUnderAttackNewsItem), new Color(0.28235295f, 0.8039216f, 0.31764707f)},
                {typeof(PiggyBankStealNewsItem), new Color(0.9529412f, 0.5882353f, 0.101960786f)},
                {typeof(RemotePlayerJailedNewsItem), new Color(0.21568628f, 0.53333336f, 0.96862745f)},
                {typeof(InviterRewardNewsItem), new Color(0.21568628f, 0.53333336f, 0.96862745f)},
                {typeof(CarrotKingStealNewsItem), new Color(0.9529412f, 0.5882353f, 0.101960786f)}
            };
        }

        public Sprite GetIcon(BaseNewsItem newsItem)
        {
            var newsItemType = newsItem.GetType();
            InitializeMapsIfNeeded();

            // Coin is the fallback for unlisted types and is returned after the error is logged.
            var icon = _coin;
            if (_spriteMap.ContainsKey(newsItemType))
            {
                icon = _spriteMap[newsItemType];
            }
            else if (newsItemType == typeof(DamageDestroyNewsItem))
            {
                var damageDestoryItem = newsItem as DamageDestroyNewsItem;
                // Any damage type other than Destroy uses the damage sprite.
                icon = damageDestoryItem.DamageType == BuildingDamageType.Destroy ? _destroy : _damage;
            }
            else
            {
                JalsaVio.Log("No icon for " + newsItemType, LogLevelType.Error);
            }

            return icon;
        }

        /// <summary>
        /// Takes a type rather than an item, so callers pass the item's GetType() themselves, and
        /// the exact type must match a key.
        /// </summary>
        public Color GetColor(Type newsItemType)
        {
            InitializeMapsIfNeeded();
            // Black is returned for unlisted types after the error is logged.
            var color = Color.black;
            if (_colorMap.ContainsKey(newsItemType))
            {
                color = _colorMap[newsItemType];
            }
            else
            {
                JalsaVio.Log("No color for " + newsItemType, LogLevelType.Error);
            }

            return color;
        }
    }
}
