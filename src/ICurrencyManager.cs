/*
 * Balance contract in which GetBalance delivers the value through a callback instead of returning
 * it.
 */
using System;

public interface ICurrencyManager
{
    void IncBalance(int amount);
    void DecBalance(int amount);

    void SetBalance(int newbalance);
    void GetBalance(Action<int> Callback);
}
