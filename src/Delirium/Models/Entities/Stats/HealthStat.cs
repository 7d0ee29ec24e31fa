/*
 * Float health amount kept between zero and Total; it starts full, and Total comes from
 * UpdateTotal, which sets it to the base amount.
 */
using System;

namespace Delirium.Models.Entities.Stats
{
    public class HealthStat
    {
        private readonly float _baseAmount;
        
        private float _total, _amount;

        public HealthStat(float baseAmount)
        {
            _baseAmount = baseAmount;
            _amount = baseAmount;
            UpdateTotal();
        }
        
        public float Total => _total;
        public float Amount => _amount;

        /// <summary>
        /// Negative amounts throw and zero is allowed; the amount floors at 0, so 30 minus 50 gives
        /// 0.
        /// </summary>
        public void TakeDamage(float amount)
        {
            if (amount < 0f)
                throw new ArgumentException("Amount must be greater than 0");
            
            _amount = Math.Max(0f, _amount - amount);
        }

        /// <summary>
        /// Amount never exceeds Total, so the argument is never negative; for example, Total 100
        /// and Amount 30 heals 70.
        /// </summary>
        public void FullHeal() => Heal(_total - _amount);

        public void Heal(float amount)
        {
            if (amount < 0f)
                throw new ArgumentException("Amount must be greater than 0");
            
            _amount = Math.Min(_total, _amount + amount);
        }

        private void UpdateTotal()
        {
            _total = _baseAmount;
        }
    }
}
