/*
 * A pooled game object made of part slots, one per EEntityPartsType value, plus an optional
 * animator wrapper and a state machine that subclasses supply through CreateMachine. Each Do* call
 * runs the base, then every non-null part, then the machine, then the animator. Loading the root
 * object fills in the collider, 2D collider and animator; cleaning it clears them. DoClean and
 * DoDestroy empty the part slots, and DoDestroy also unhooks the machine's state events before
 * destroying it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class WEntity : WGameObject
{
    /// <summary>
    /// CreateMachine is virtual and called here, so an override runs before the subclass
    /// constructor body; the animator is created first so a machine built here can subscribe to it,
    /// as WEntityMachine does.
    /// </summary>
    public WEntity(WMultInstancePool pool, bool useAnimator = false, Transform parent = null)
        : base(pool, parent)
    {
        _requestAnimator = useAnimator;

        // _allAssemblyType fixes the order in which parts are updated, which is the order
        // Enum.GetValues returns; every value starts with a null slot.
        int[] val = Enum.GetValues(typeof(EEntityPartsType)) as int[];
        this._allAssemblyType = new EEntityPartsType[val.Length];
        for (int i = 0, max = val.Length; i < max; ++i)
        {
            _allAssemblyType[i] = (EEntityPartsType)val[i];
            _type2LGameObject.Add((EEntityPartsType)val[i], null);
        }

        if (_requestAnimator)
        {
            _wAnimator = new WAnimator();
        }

        _machine = CreateMachine();
        if (_machine != null)
        {
            _machine.Initialize();
            // Hooks the virtual handlers so subclasses hear state changes; DoDestroy removes them.
            _machine.onEnterState += OnEnterState;
            _machine.onLeaveState += OnLeaverState;
        }
        else
        {
            Debug.LogWarning("Entity 的状态机为 null !");
        }
    }

    private EEntityPartsType[] _allAssemblyType;
    protected Dictionary<EEntityPartsType, WGameObject> _type2LGameObject = new Dictionary<EEntityPartsType, WGameObject>();

    private Collider _collider;
    public Collider collider
    {
        get { return _collider; }
    }

    private Collider2D _collider2D;
    public Collider2D collider2D
    {
        get { return _collider2D; }
    }

    private WAnimator _wAnimator;
    public WAnimator wAnimator
    {
        get { return _wAnimator; }
    }

    private WEntityMachine _machine;
    public WEntityMachine machine
    {
        get { return _machine; }
    }

    private bool _requestAnimator;
    public bool requestAnimator
    {
        get { return _requestAnimator; }
    }
    /// <summary>
    /// Returns null by default, which leaves the entity without a machine and logs a warning.
    /// </summary>
    protected virtual WEntityMachine CreateMachine()
    {
        return null;
    }

    public void LoadGameObject(EEntityPartsType place, string path)
    {
        // A part type with no slot, for example once DoClean or DoDestroy has cleared the
        // dictionary, loads nothing.
        WGameObject subGameObject;
        this._type2LGameObject.TryGetValue(place, out subGameObject);
        if (subGameObject != null)
        {
            subGameObject.LoadGameObject(path);
        }
    }


    protected override void CleanGameObject()
    {
        // Clears the wrapper's animator reference before the object goes back to the pool.
        if (_requestAnimator && _wAnimator != null)
        {
            _wAnimator.animator = null;
        }
        _collider = null;
        _collider2D = null;
        base.CleanGameObject();
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            _collider = loadGameobject.GetComponent<Collider>();
            _collider2D = loadGameobject.GetComponent<Collider2D>();

            InitAnimator();
        }
    }

    /// <summary>
    /// Adds an Animator when the loaded object has none and enables it; with no loaded object the
    /// wrapper's animator is set to null.
    /// </summary>
    private void InitAnimator()
    {
        if (_requestAnimator)
        {
            Animator animator = null;
            if (loadGameobject != null)
            {
                animator = loadGameobject.GetComponent<Animator>();
                if (animator == null)
                {
                    animator = loadGameobject.gameObject.AddComponent<Animator>();
                }
                animator.enabled = true;
            }
            _wAnimator.animator = animator;
        }
    }

    protected virtual void OnEnterState(Type stateType)
    { }
    protected virtual void OnLeaverState(Type stateType)
    { }

    #region DoX

    public override void DoUpdate()
    {
        base.DoUpdate();

        // ContainsKey guards against slots removed by DoClean or DoDestroy; null slots are
        // skipped.
        foreach (EEntityPartsType type in _allAssemblyType)
        {
            if (_type2LGameObject.ContainsKey(type) && _type2LGameObject[type] != null)
            {
                _type2LGameObject[type].DoUpdate();
            }
        }

        if (_machine != null)
        {
            _machine.DoUpdate();
        }

        if (_wAnimator != null)
        {
            _wAnimator.DoUpdate();
        }
    }

	public override void DoFixedUpdate()
	{
		base.DoFixedUpdate ();
		foreach (EEntityPartsType type in _allAssemblyType)
	    {
			if (_type2LGameObject.ContainsKey(type) && _type2LGameObject [type] != null)
			{
				_type2LGameObject [type].DoFixedUpdate ();
			}
		}

		if (_machine != null)
		{
			_machine.DoFixedUpdate ();
		}

		if (_wAnimator != null)
		{
			_wAnimator.DoFixedUpdate ();
		}
	}

    public override void DoLateUpdate()
    {
        base.DoLateUpdate();
        foreach (EEntityPartsType type in _allAssemblyType)
        {
            if (_type2LGameObject.ContainsKey(type) && _type2LGameObject[type] != null)
            {
                _type2LGameObject[type].DoLateUpdate();
            }
        }

        if (_machine != null)
        {
            _machine.DoLateUpdate();
        }

        if (_wAnimator != null)
        {
            _wAnimator.DoLateUpdate();
        }
    }

    public override void DoOnGUI()
    {
        base.DoOnGUI();
        foreach (EEntityPartsType type in _allAssemblyType)
        {
            if (_type2LGameObject.ContainsKey(type) && _type2LGameObject[type] != null)
            {
                _type2LGameObject[type].DoOnGUI();
            }
        }

        if (_machine != null)
        {
            _machine.DoOnGUI();
        }

        if (_wAnimator != null)
        {
            _wAnimator.DoOnGUI();
        }
    }

    public override void DoClean()
    {
        base.DoClean();
        foreach (EEntityPartsType type in _allAssemblyType)
        {
            if (_type2LGameObject.ContainsKey(type) && _type2LGameObject[type] != null)
            {
                _type2LGameObject[type].DoClean();
            }
        }
        // Slots are not recreated, so later lookups by part type find no key; the Do* calls check
        // for the key first.
        this._type2LGameObject.Clear();

        if (_machine != null)
        {
            _machine.DoClean();
        }

        if (_wAnimator != null)
        {
            _wAnimator.DoClean();
        }
    }

    public override void DoDestroy()
    {
        // Returning early skips the WLogic repeat-destroy error log as well as the part, machine
        // and animator teardown.
        if (isDestroyed)
            return;

        foreach (EEntityPartsType type in _allAssemblyType)
        {
            if (_type2LGameObject.ContainsKey(type) && _type2LGameObject[type] != null)
            {
                _type2LGameObject[type].DoDestroy();
            }
        }
        this._type2LGameObject.Clear();

        if (_machine != null)
        {
            _machine.onEnterState -= OnEnterState;
            _machine.onLeaveState -= OnLeaverState;
            _machine.DoDestroy();
        }
        this._machine = null;

        if (_wAnimator != null)
        {
            _wAnimator.DoDestroy();
        }
        this._wAnimator = null;

        this._collider = null;
        this._collider2D = null;

        // The base unloads the object and then WLogic calls DoClean; by then the slots are empty
        // and the machine and animator are null, so that DoClean reaches only the base.
        base.DoDestroy();

    }

    #endregion
}
