/*
 * Holds the game data deserialized from JSON: rods, fish and dialogue lines.
 */
using System.Collections.Generic;

public class Database
{
    public List<Rod> rods;
    public List<Fish> fish;

    public List<string> openingText;

    public List<string> speechBubbles;

    public List<string> shopKeeperBubbles;
}
