/*
 * Extends TeamCompactData with a description, a TeamMember list that starts null, a member cap and
 * a TeamVisibility setting.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class TeamData : TeamCompactData
    {
        public TeamData()
        {
        }

        public string Description { get; set; }

        public List<TeamMember> TeamMembers { get; set; }

        public int MaxMembers { get; set; }

        public TeamVisibility Visibility { get; set; }
    }
}
