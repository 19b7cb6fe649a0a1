/// <summary>
/// Stored per level name in a LevelTypeSettings asset; LevelTypeManager applies the settings of
/// the type: parking against a count-down (Default), a time trial timed upwards, a drift level
/// scored by drift points, a bus route scored by comfort points.
/// </summary>
public enum LevelType
{
    Default,
    TimeTrial,
    Drift,
    Comfort
}
