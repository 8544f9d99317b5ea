/*
 * Data-only component that links its object to a parent CombatEntity and holds a DamageFactor in
 * the 0–1 range.
 */
using UnityEngine;

public class EnemyHitbox : MonoBehaviour
{
    public CombatEntity ParentEntity;
    
    [Tooltip("0 = Минимальный урон (Слабый), 1 = Максимальный урон (Сильный). Можно ставить 0.5 для среднего.")]
    [Range(0f, 1f)]
    public float DamageFactor = 1f;
}
