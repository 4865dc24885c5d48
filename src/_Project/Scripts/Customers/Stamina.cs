/*
 * A serializable stamina amount with a type. Every assignment to Value is pushed to OnChanged
 * subscribers, even when the value is unchanged. Each instance has its own subject, so the copy
 * constructor copies the value and type but no subscribers.
 */
using System;
using UniRx;
using UnityEngine;

[Serializable]
public class Stamina
{
    [SerializeField] private int _value;
    [SerializeField] private StaminaType _type;
    private readonly Subject<int> _onChanged = new Subject<int>();

    public Stamina()
    {
    }

    public Stamina(int value, StaminaType type)
    {
        _value = value;
        _type = type;
    }

    public Stamina(Stamina copy) : this(copy.Value, copy.Type)
    {
    }

    public int Value
    {
        get { return _value; }
        set
        {
            _value = value;
            _onChanged.OnNext(value);
        }
    }

    public StaminaType Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public IObservable<int> OnChanged()
    {
        return _onChanged;
    }

    public void Modify(Stamina change, Stamina max)
    {
        // The sum is clamped to between 0 and max: 8 plus -10 with a max of 10 gives 0, and 8 plus
        // 5 gives 10.
        Value = Mathf.Clamp(Value + change.Value, 0, max.Value);
    }
}
