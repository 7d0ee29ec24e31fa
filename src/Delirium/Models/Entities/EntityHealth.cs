using System;
using System.Collections.Generic;

namespace Delirium.Models.Entities
{
    /// <summary>
    /// Health of an entity with a stack of pending attacks
    /// </summary>
    public class EntityHealth
    {
        private int _health;
        private int _maxHealth;
        /// <summary>
        /// Pending attacks apply last-in first-out: the most recent one is applied or removed
        /// first.
        /// </summary>
        private readonly Stack<int> _attackStack;
        private bool _isDead;
        
        /// <summary>
        /// Event, occurs when health is change 
        /// </summary>
        public event Action HealthChanged;
        
        /// <summary>
        /// Event, occurs when entity death
        /// </summary>
        public event Action Death;
        
        public EntityHealth(int health)
        {
            if (health <= 0)
                throw new ArgumentException("Health must be greater than zero", nameof(health));

            _health = health;
            _maxHealth = health;
            _attackStack = new Stack<int>();
            _isDead = false;
        }

        /// <summary>
        /// Current health
        /// </summary>
        public int CurrentHealth => _health;
        
        /// <summary>
        /// Max health
        /// </summary>
        public int MaxHealth => _maxHealth;
        
        /// <summary>
        /// Is entity dead?
        /// </summary>
        public bool IsDead => _isDead;
        
        /// <summary>
        /// Add attack to stack
        /// </summary>
        /// <param name="damage">damage value</param>
        public void RegisterAttack(int damage)
        {
            if (damage <= 0)
                throw new ArgumentException("Damage must be greater than zero", nameof(damage));
            
            if (_isDead)
                throw new InvalidOperationException("Cannot register attack on dead entity");

            // Registering doesn't touch health; only TakeDamageFromStack does.
            _attackStack.Push(damage);
        }

        /// <summary>
        /// Remove attack from stack
        /// </summary>
        public void RemoveLastAttack()
        {
            if (_attackStack.Count == 0)
                throw new InvalidOperationException("No attacks in stack");

            // Allowed after death; it only discards a pending attack.
            _attackStack.Pop();
        }
        
        /// <summary>
        /// Take damage from top entry in stack
        /// </summary>
        public void TakeDamageFromStack()
        {
            // An empty stack is reported before death is checked.
            if (_attackStack.Count == 0)
                throw new InvalidOperationException("No attacks in stack to apply");

            if (_isDead)
                throw new InvalidOperationException("Entity is already dead");

            var damage = _attackStack.Pop();
            ApplyDamage(damage);
        }
        
        private void ApplyDamage(int damage)
        {
            // Clamps at zero, e.g. 5 health taking 8 ends at 0.
            _health = Math.Max(0, _health - damage);

            HealthChanged?.Invoke();

            if (_health == 0 && !_isDead)
            {
                // Set before raising Death so handlers already see IsDead, and Death fires only
                // once.
                _isDead = true;
                Death?.Invoke();
            }
        }
        
        /// <summary>
        /// Healing
        /// </summary>
        /// <param name="amount">amount</param>
        public void Heal(int amount)
        {
            if (amount <= 0)
                throw new ArgumentException("Heal amount must be greater than zero", nameof(amount));

            if (_isDead)
                throw new InvalidOperationException("Cannot heal dead entity");

            // Clamps to max, e.g. 8/10 healed by 5 gives 10; HealthChanged fires even at full
            // health.
            _health = Math.Min(_maxHealth, _health + amount);

            HealthChanged?.Invoke();
        }
    }
}
