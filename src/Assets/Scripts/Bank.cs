/*
 * Keeps a coin balance in PlayerPrefs under "_BankBalance", reading it once at construction (0 if
 * absent) and writing it back after every deposit or withdrawal.
 */
using UnityEngine;

public class Bank
{

    private int BankBalance;
    public Bank()
    {
        BankBalance = PlayerPrefs.GetInt("_BankBalance",0);
    }

    public void Deposit(int amount)
    {
        BankBalance += amount;
        PlayerPrefs.SetInt("_BankBalance", BankBalance);
    }

    public void Withdraw(int amount)
    {
        BankBalance -= amount;
        PlayerPrefs.SetInt("_BankBalance", BankBalance);
    }

    public int GetBalance()
    {
        return BankBalance;
    }
}
