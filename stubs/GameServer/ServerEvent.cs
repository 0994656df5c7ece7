/*
 * An event on the game-server stand-in: its definition from the data file (times made absolute
 * at start), the scores of the players who entered, and whether its rewards have been sent.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;

public class ServerEvent
{
    public JsonObject Definition;
    public int EventId;
    public long StartTime;
    public long EndTime;
    public Dictionary<long, long> Scores = new Dictionary<long, long>();
    public bool Settled;
}
