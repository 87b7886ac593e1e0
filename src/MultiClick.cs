using System;
using System.Collections.Generic;

/// <summary>
/// Multi click mode
/// </summary>
public class MultiClick
{
    #region Constants

    /// <summary>
    /// Multi click items needed
    /// </summary>
    public const int MultiClickCount = 2;

    #endregion

    #region Fields

    /// <summary>
    /// Static, so subscribers receive changes from every instance.
    /// </summary>
    public static event Action<bool> MultiClickStateChanged;

    private bool _isMultiClickMode;
    private readonly List<Block> _blocks = new List<Block>();

    #endregion

    #region Properties

    /// <summary>
    /// Multi click mode?
    /// </summary>
    public bool IsMultiClickMode
    {
        set
        {
            if (_isMultiClickMode == value)
                return;
            _isMultiClickMode = value;
            if (!value)
                BreakBlocks();
            OnMultiClickStateChanged(value);
        }
        get
        {
            return _isMultiClickMode;
        }
    }

    #endregion
    
    #region Methods

    /// <summary>
    /// Adds block to collection
    /// </summary>
    /// <param name="block"></param>	
    public void AddBlock(Block block)
    {
        if (!_blocks.Contains(block))
            _blocks.Add(block);
    }

    /// <summary>
    /// Count of blocks clicked
    /// </summary>
    public int Count
    {
        get
        {
            return _blocks.Count;
        }
    }

    /// <summary>
    /// Breaking blocks
    /// </summary>
    private void BreakBlocks()
    {
        // TouchTheBlock must not change _blocks, since changing a List while it is enumerated
        // throws. The list is emptied afterwards.
        foreach (Block block in _blocks)
        {
            block.TouchTheBlock();
        }
        _blocks.Clear();
    }

    private static void OnMultiClickStateChanged(bool state)
    {
        if (MultiClickStateChanged != null)
        {
            MultiClickStateChanged(state);
        }
    }

    #endregion
}
