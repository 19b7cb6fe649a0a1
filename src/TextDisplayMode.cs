/// <summary>
/// Shows a text unchanged (Default), in lowercase or in uppercase.
/// </summary>
public enum TextDisplayMode
{
    Default,
    Lowercase,
    Uppercase
}
