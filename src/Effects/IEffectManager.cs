/*
 * Lends effects by registered name or by prefab, takes them back, and registers effect prefabs
 * under names.
 */
namespace BoardKings.Effects
{
    public interface IEffectManager
    {
        T BorrowEffect<T>(string name) where T : IEffect;

        T BorrowEffect<T>(UnityEngine.GameObject prefab) where T : IEffect;

        void ReturnBorrowedEffect(IEffect effect);

        void RegisterEffect<T>(string name, T effectPrefab) where T : IEffect;
    }
}
