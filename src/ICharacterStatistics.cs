/*
 * Declares what a character's statistics expose: attacking a target, taking damage, reading stats
 * with their maximums or limits, and Die, Heal and Kill actions.
 */
using UnityEngine;

public interface ICharacterStatistics
{
    void Attack(GameObject target);
    void TakeDamage(double attackPower);
    double GetHealth();
    double GetMaxHealth();
    double GetSpeed();
    double GetLimitSpeed();
    double GetStamina();
    double GetMaxStamina();
    double GetLimitStamina();
    double GetPower();
    double GetLimitPower();
    double GetArmor();
    double GetLimitArmor();
    void Die();
    void Heal();
    void Kill();
}
