/*
 * Serializable holder for an array of map id strings kept with player data.
 */
using System;
[Serializable]
public class ActiveTourData
{
    public string[] MapIds;

}
