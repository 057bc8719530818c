using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the element lists of one state. The static lists are shared by every instance, so an
/// element instance created for one state is reused by any later state that asks for the same type.
/// </summary>
public class Player_StateUtilities
{
    // Every single StateElement, including transitions, that has been instantiated at some point.
    // Not cleared per state
    static List<Player_StateElement> _allStateElements = new List<Player_StateElement>();

    // All continuing StateElements, currently active, in the current active state
    static List<Player_StateElement> _activeContinuingStateElements = new List<Player_StateElement>();
    // All target states, currently active, in the current active state
    static List<Type> _activeContinuingTargetStates = new List<Type>();

    Type _stateType;
    Player_Common _common;

    // All StateElements in CURRENT State (including behaviors + transitions)
    List<Player_StateElement> _currentStateElements = new List<Player_StateElement>();

    // StateElements that need to be removed on exit of a state (i.e. Behaviors)
    List<Player_StateElement> _stateElementsFlaggedForRemoval = new List<Player_StateElement>();

    // Runs from Enter to Exit, but is also used for dual-purpose transitions (i.e. transitions into 2 different states)
    List<Player_StateElement> _continuingStateElements = new List<Player_StateElement>();

    // Refers to _continuingStateElements by having the same index
    List<Type> _targetStatesForContinuingStateElements = new List<Type>();

    // StateElements that will NOT run the ExitStateElementSkippable() method when exiting a state
    List<Player_StateElement> _skipOnExitStateElements = new List<Player_StateElement>();
    // The Target State for the _skipOnExitStateElements
    List<Type> _targetStatesForSkipOnExitStateElements = new List<Type>();

    // Temporarily disabled StateElements, paired with the index they had in the current state
    List<KeyValuePair<int, Player_StateElement>> _temporarilyDisabledStateElements = new List<KeyValuePair<int, Player_StateElement>>();

    // StateElements that are temporarily enabled in the current state
    List<Player_StateElement> _temporarilyEnabledStateElements = new List<Player_StateElement>();

    // Constructor
    public Player_StateUtilities(Type stateType, Player_Common common, List<Player_StateElement> currentStateElements)
    {
        _stateType = stateType;
        _common = common;
        // Stores the caller's list, not a copy, so every add and remove here changes the list the
        // state itself holds.
        _currentStateElements = currentStateElements;
    }

    /// <summary>
    /// Returns the first cached element whose type matches exactly (subclasses do not count), so
    /// each type has at most one shared instance. It is added to the current list without creating
    /// duplicates.
    /// </summary>
    public Player_StateElement AddStateElementOfType(Type stateElementType)
    {
        // Ready to return any existing state element
        if (_allStateElements.Count > 0) {

            for(int i = 0; i < _allStateElements.Count; i++) {
                if (_allStateElements[i].GetType() == stateElementType) {
                    CheckAndAddToList(_allStateElements[i], _currentStateElements);
                    return _allStateElements[i];
                }
            }
        }

        // Nothing existing, so create a new element and return it
        return InstantiateStateElement(stateElementType);
    }

    /// <summary>
    /// targetStateType must be non-null. Null elements and types that are not strict subclasses of
    /// Player_State_Base (Player_State_Base itself included) are ignored. Duplicates are not
    /// filtered.
    /// </summary>
    public void FlagStateElementAsContinuous(Player_StateElement continuingStateElement, Type targetStateType)
    {
        if (continuingStateElement == null || !targetStateType.IsSubclassOf(typeof(Player_State_Base))) {
            return;
        }

        // Both lists are appended together so that index i in one always pairs with index i in the
        // other.
        _continuingStateElements.Add(continuingStateElement);
        _targetStatesForContinuingStateElements.Add(targetStateType);
    }

    /// <summary>
    /// A missing type is logged as an error by the lookup, and then nothing is removed.
    /// </summary>
    public void RemoveStateElementOfType(Type stateElementType)
    {
        Player_StateElement foundStateElement = GetStateElementFromCurrentState(stateElementType);
        if (foundStateElement != null) {
            _currentStateElements.Remove(foundStateElement);
        }
    }

    /// <summary>
    /// Removes the element only from this state's list. The static cache still holds it for reuse.
    /// </summary>
    public void RemoveStateElement(Player_StateElement stateElement)
    {
        if (_currentStateElements.Contains(stateElement))
        {
            _currentStateElements.Remove(stateElement);
        }
    }

    public void RemoveCurrentBehaviors()
    {
        // Iterates backwards so that removing entry i does not shift entries that have not been
        // visited yet.
        for (int i = _currentStateElements.Count - 1; i >= 0; i--)
        {
            if (CheckIfElementIsBehavior(_currentStateElements[i]))
            {
                RemoveStateElement(_currentStateElements[i]);
            }
        }
    }

    public void RemoveCurrentTransitions()
    {
        for (int i = _currentStateElements.Count - 1; i >= 0; i--)
        {
            if (CheckIfElementIsTransition(_currentStateElements[i]))
            {
                RemoveStateElement(_currentStateElements[i]);
            }
        }
    }

    public Player_StateElement GetStateElementFromCurrentState(Type stateElementType)
    {
        for (int i = 0; i < _currentStateElements.Count; i++)
        {
            if (_currentStateElements[i].GetType() == stateElementType)
            {
                return _currentStateElements[i];
            }
        }

        ReportMissingStateElement(stateElementType);
        return null;
    }


    /// <summary>
    /// IsSubclassOf is strict: an element whose type is exactly Player_Behavior_Base does not
    /// count.
    /// </summary>
    public bool CheckIfElementIsBehavior(Player_StateElement stateElement)
    {
        return stateElement.GetType().IsSubclassOf(typeof(Player_Behavior_Base));
    }

    public bool CheckIfElementIsTransition(Player_StateElement stateElement)
    {
        return stateElement.GetType().IsSubclassOf(typeof(Player_Transition_Base));
    }

    /// <summary>
    /// UpdateCommonReferences runs on every element. EnterStateElement is skipped for shared
    /// instances already in the previous state's list. With no previous state, every element
    /// enters.
    /// </summary>
    public void TriggerEnterInStateElements(Player_State_Base previousState, object passedObject = null)
    {
        for(int i = 0; i < _currentStateElements.Count; i++) {

            // Ensure that all references in the StateElement are up to date
            _currentStateElements[i].UpdateCommonReferences();

            if (previousState != null) {

                // Do not call the same elements multiple times
                if (!previousState.CurrentStateElements.Contains(_currentStateElements[i])) {
                    _currentStateElements[i].EnterStateElement(passedObject);
                }
            } else {
                _currentStateElements[i].EnterStateElement(passedObject);
            }
        }
    }

    /// <summary>
    /// nextState must be non-null. ExitStateElement runs before ExitStateElementSkippable, and only
    /// for elements that the next state does not also hold.
    /// </summary>
    public void TriggerExitInStateElements(Player_State_Base nextState)
    {
        for (int i = 0; i < _currentStateElements.Count; i++) {

            Player_StateElement stateElement = _currentStateElements[i];

            if (!nextState.CurrentStateElements.Contains(stateElement)) {
                stateElement.ExitStateElement();
            }

            bool skipExit = false;
            // Compares the exact runtime type, so a subclass of the flagged target state does not
            // skip the exit.
            for (int j = 0; j < _skipOnExitStateElements.Count; j++) {
                // Skip the ExitStateElementSkippable() function when switching to the flagged target state
                if (stateElement == _skipOnExitStateElements[j]
                    && nextState.GetType() == _targetStatesForSkipOnExitStateElements[j]) {
                    skipExit = true;
                }
            }
            // Trigger the normal ExitStateElementSkippable() function
            if (!skipExit) {
                _currentStateElements[i].ExitStateElementSkippable();
            }
        }
    }

    /// <summary>
    /// Types that are not found become null entries, after an error log. The next method filters
    /// those out.
    /// </summary>
    public void DisableMultipleStateElementsOfTypeTemporarily(List<Type> stateElementsTypesToDisable)
    {
        List<Player_StateElement> stateElementsToDisable = new List<Player_StateElement>();
        for (int i = 0; i < stateElementsTypesToDisable.Count; i++)
        {
            stateElementsToDisable.Add(GetStateElementFromCurrentState(stateElementsTypesToDisable[i]));
        }

        DisableMultipleStateElementsTemporarily(stateElementsToDisable);
    }

    /// <summary>
    /// Indices are recorded in a first pass, before any removal. Example: with [A,B,C], disabling A
    /// and C records (0,A) and (2,C), and the list then becomes [B].
    /// </summary>
    public void DisableMultipleStateElementsTemporarily(List<Player_StateElement> stateElementsToDisable)
    {
        List<Player_StateElement> listOfValidDisableStates = new List<Player_StateElement>();

        for (int i = 0; i < stateElementsToDisable.Count; i++)
        {
            Player_StateElement stateElement = stateElementsToDisable[i];

            if (stateElement != null)
            {
                AddStateElementToTempList(stateElement);
                listOfValidDisableStates.Add(stateElement);
            }
        }

        for (int i = 0; i < listOfValidDisableStates.Count; i++)
        {
            RemoveStateElement(listOfValidDisableStates[i]);
        }
    }

    public void DisableStateElementOfTypeTemporarily(Type stateElementType)
    {
        Player_StateElement foundStateElementToDisable = GetStateElementFromCurrentState(stateElementType);
        DisableStateElementTemporarily(foundStateElementToDisable);
    }

    /// <summary>
    /// Records the position before removing the element. An element that is not in the list is
    /// neither recorded nor removed.
    /// </summary>
    public void DisableStateElementTemporarily(Player_StateElement stateElementToDisable)
    {
        AddStateElementToTempList(stateElementToDisable);
        RemoveStateElement(stateElementToDisable);
    }

    // Preparing to disable this state element
    private void AddStateElementToTempList(Player_StateElement stateElement)
    {
        // Only add the element if it is actually there
        for (int i = 0; i < _currentStateElements.Count; i++)
        {
            // Each matching position is recorded, so an element held twice gets two entries.
            if (_currentStateElements[i] == stateElement)
            {
                _temporarilyDisabledStateElements.Add(new KeyValuePair<int, Player_StateElement>(i, stateElement));
            }
        }
    }

    /// <summary>
    /// Reuses or creates the element, which puts it in the current list, and enters it at once with
    /// no passed object. HandleTemporaryStateElements later only removes it from the list and calls
    /// no exit method on it.
    /// </summary>
    public void EnableStateElementOfTypeTemporarily(Type stateElementType)
    {
        Player_StateElement foundStateElement = AddStateElementOfType(stateElementType);
        foundStateElement.EnterStateElement(null);
        CheckAndAddToList(foundStateElement, _temporarilyEnabledStateElements);
    }

    /// <summary>
    /// The static active lists pair by index. Entries whose target is this state's type are dropped
    /// here. Then this state's continuing elements are copied into the next state's list when their
    /// target matches the next state's exact type.
    /// </summary>
    public void HandleContinuingStateElements(Player_State_Base nextState)
    {
        // Remove existing continuing elements
        for (int i = 0; i < _activeContinuingStateElements.Count; i++) {

            // Exit current element if it has the same target state
            if (_activeContinuingTargetStates[i] == _stateType) {

                // Remove from the current state
                RemoveStateElement(_activeContinuingStateElements[i]);

                // Remove from the quick-access lists
                _activeContinuingStateElements.RemoveAt(i);
                _activeContinuingTargetStates.RemoveAt(i);
                // RemoveAt moves the following entry into index i, so i steps back to check that
                // entry as well.
                i--;
            }
        }


        // Add any new continuing elements
        if (_continuingStateElements.Count < 1) {
            return;
        }

        // Add continuing states
        for(int i= 0; i < _continuingStateElements.Count; i++) {
            // Get BOTH target state and stateelement, so this transition has a set target state based on the state order
            Player_StateElement continuingStateElement = _continuingStateElements[i];
            Type targetState = _targetStatesForContinuingStateElements[i];

            if (targetState == nextState.GetType()) {
                // Add the Element to the current state BEFORE entering it, so it actually remains a continuing element
                CheckAndAddToList(continuingStateElement, nextState.CurrentStateElements);

                // Add element into the quick-access lists
                _activeContinuingStateElements.Add(continuingStateElement);
                _activeContinuingTargetStates.Add(targetState);
            }
        }
    }

    // Skipping the ExitStateElementSkippable() method on an element - ONLY when switching to the target state
    public void FlagStateElementAsSkippableOnExit(Player_StateElement skipStateElement, Type targetStateType)
    {
        // Uses the same null and subclass rules, and the same index pairing, as
        // FlagStateElementAsContinuous.
        if (skipStateElement == null || !targetStateType.IsSubclassOf(typeof(Player_State_Base))) {
            return;
        }

        _skipOnExitStateElements.Add(skipStateElement);
        _targetStatesForSkipOnExitStateElements.Add(targetStateType);
    }

    public bool CheckIfStateElementOfTypeIsActive(Type stateElementType)
    {
        // Types that are not strict subclasses of Player_StateElement return false without a scan.
        // The match is on the exact type.
        if (!stateElementType.IsSubclassOf(typeof(Player_StateElement))) {
            return false;
        }

        for (int i = 0; i < _currentStateElements.Count; i++) {
            if (_currentStateElements[i].GetType() == stateElementType) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clears only the static lists, which affects every instance. After this,
    /// AddStateElementOfType creates fresh instances.
    /// </summary>
    public void Dispose()
    {
        _allStateElements.Clear();
        _activeContinuingStateElements.Clear();
        _activeContinuingTargetStates.Clear();
    }

    /// <summary>
    /// Disabled elements are put back before the temporarily enabled ones are removed.
    /// </summary>
    public void HandleTemporaryStateElements()
    {
        ReAddTemporarilyDisabledStateElements();
        RemoveTemporarilyEnabledStateElements();
    }

    private void ReAddTemporarilyDisabledStateElements()
    {
        if (_temporarilyDisabledStateElements.Count < 1) {
            return;
        }

        List<int> indices = new List<int>();
        List<Player_StateElement> stateElements = new List<Player_StateElement>();

        foreach(KeyValuePair < int, Player_StateElement > pair in _temporarilyDisabledStateElements) {
            indices.Add(pair.Key);
            stateElements.Add(pair.Value);
        }

        // Inserts happen in the order they were recorded. Example: (0,A) and (2,C) into [B] gives
        // [A,B] and then [A,B,C]. Insert throws if an index exceeds the list's current Count.
        for (int i = 0; i < _temporarilyDisabledStateElements.Count; i++) {
            _currentStateElements.Insert(indices[i], stateElements[i]);
            CheckAndAddToList(stateElements[i], _currentStateElements);
        }

        _temporarilyDisabledStateElements.Clear();
    }

    private void RemoveTemporarilyEnabledStateElements()
    {
        if (_temporarilyEnabledStateElements.Count < 1) {
            return;
        }
        for (int i = 0; i < _temporarilyEnabledStateElements.Count; i++)
        {
            RemoveStateElement(_temporarilyEnabledStateElements[i]);
        }
        _temporarilyEnabledStateElements.Clear();
    }

    private Player_StateElement InstantiateStateElement(Type elementType)
    {
        // elementType needs a public constructor that takes one Player_Common. Otherwise Activator
        // throws MissingMethodException.
        Player_StateElement stateElementToReturn = Activator.CreateInstance(elementType, _common) as Player_StateElement;

        CheckAndAddToList(stateElementToReturn, _allStateElements);
        CheckAndAddToList(stateElementToReturn, _currentStateElements);
        return stateElementToReturn;
    }

    /// <summary>
    /// Keeps each list free of repeated references.
    /// </summary>
    private void CheckAndAddToList(Player_StateElement stateElement, List<Player_StateElement> stateElementList)
    {
        if (!stateElementList.Contains(stateElement))
        {
            stateElementList.Add(stateElement);
        }
    }

    private void ReportMissingStateElement(Type stateElementType)
    {
        Debug.LogError("MISSING PlayerStateElement of type " + stateElementType + " in " + _currentStateElements);
    }

}
