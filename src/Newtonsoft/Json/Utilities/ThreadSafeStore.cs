/*
 * Caches values made by a creator function per key, building each value on first request. Reads
 * take no lock. Writes build a copied dictionary under the lock and swap it in rather than adding
 * to the one readers may be using.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
  internal class ThreadSafeStore<TKey, TValue>
  {
    Dictionary<TKey, TValue> _store;
    readonly object _lock = new object();
    readonly Func<TKey, TValue> _creator;

    public ThreadSafeStore(Func<TKey, TValue> creator)
    {
      if (creator == null) throw new ArgumentNullException("creator");
      this._creator = creator;
    }

    public TValue Get(TKey key)
    {
      if (this._store == null)
        return this.AddValue(key);
      TValue value;
      if (!this._store.TryGetValue(key, out value))
        return this.AddValue(key);
      else
        return value;
    }

    TValue AddValue(TKey key)
    {
      // The creator runs outside the lock, so two threads may both create a value for one key;
      // whichever is stored first is returned to both.
      TValue value = this._creator(key);
      lock (this._lock)
      {
        if (this._store == null)
        {
          this._store = new Dictionary<TKey, TValue>();
          this._store[key] = value;
        }
        else
        {
          TValue existingValue;
          if (this._store.TryGetValue(key, out existingValue))
            return existingValue;
          Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(this._store);
          newStore[key] = value;
          this._store = newStore;
        }
        return value;
      }
    }
  }
}
