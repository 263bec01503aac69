/*
 * Tracks which card IDs are inside an environment or area and publishes the count and the list to
 * the server. Each node keeps its own list and references to its parent nodes. Adding or removing
 * a card updates this node and then recurses into every parent, so a card inside a child area is
 * also counted in the areas that enclose it. When ForceSend is set, a change calls sendInfo, which
 * writes this node's values, then each parent's values, and finally raises a change notification.
 */
using System.Collections.Generic;
using BIG.Static;

namespace BIG.Calrara.Managers.AcccessManager.Models
{
    internal class EnvironmentsAreasTrackPresence
    {
        public int customID;
        public int id;
        public int countInside;
        public List<int> listInside;
        /// <summary>
        /// Enclosing nodes that receive every add and remove done on this one; AddParentArea skips
        /// null and repeated entries.
        /// </summary>
        public List<EnvironmentsAreasTrackPresence> parentAreas;
        public bool isEnvironment;
        private BIGServer3.BIGServer bigSrv3;
        /// <summary>
        /// Receives the message ID from each server call, so only the last call's ID is kept.
        /// </summary>
        private long messageID;
        
        public EnvironmentsAreasTrackPresence(ref BIGServer3.BIGServer bigSrv3, int CustomIDAreaEnvironment, int IDAreaEnvironment, bool IsEnvironment)
        {
            this.customID = CustomIDAreaEnvironment;
            this.id = IDAreaEnvironment;
            this.countInside = 0;
            this.listInside = new List<int>();
            this.isEnvironment = IsEnvironment; 
            this.parentAreas = new List<EnvironmentsAreasTrackPresence>();
            this.bigSrv3 = bigSrv3;
        }

        public void AddParentArea(EnvironmentsAreasTrackPresence ParentAreaToAdd)
        {
            if ((!this.parentAreas.Contains(ParentAreaToAdd)) && (ParentAreaToAdd != null))
            {
                this.parentAreas.Add(ParentAreaToAdd);
            }
        }

        /// <summary>
        /// Returns true when the card was already listed and false when it was newly added; the
        /// parents' return values are ignored.
        /// </summary>
        public bool AddInside(int IDNewCardInside, bool ForceSend)
        {
            bool outValue = true;
            int i;

            if (!this.listInside.Contains(IDNewCardInside))
            {
                outValue = false;
                this.listInside.Add(IDNewCardInside);
                this.countInside = this.listInside.Count;
                if (ForceSend)
                {
                    this.sendInfo();
                }
            }
            if ((this.countInside == 0) && (ForceSend)) { this.sendInfo(); };

            for (i = 0; i < this.parentAreas.Count; i++)
            {
                this.parentAreas[i].AddInside(IDNewCardInside, ForceSend);
            }
            
            return outValue;
        }

        public void removeInside(int IDOldCardInside, bool ForceSend)
        {
            int i;

            if (this.listInside.Contains(IDOldCardInside))
            {
                this.listInside.Remove(IDOldCardInside);
                this.countInside = this.listInside.Count;
                if (ForceSend)
                {
                    this.sendInfo();
                }
            }

            // When the node ends up empty and ForceSend is set, the values are published again,
            // even if the card was not listed here.
            if ((this.countInside == 0) && (ForceSend)) { this.sendInfo(); };

            for (i = 0; i < this.parentAreas.Count; i++)
            {
                this.parentAreas[i].removeInside(IDOldCardInside, ForceSend);
            }
        }

        public void sendInfo()
        {
            string ESQDriver;
            ESQDriver = "11111111-1111-1111-1111-111111111111";

            if (this.isEnvironment)
            {
                this.bigSrv3.Write(ESQDriver, BIG.Static.BIG.GetEnvironmentAddressFromCustomIDName(this.customID, "CountPresence"), this.countInside, 0, out this.messageID);
                // The list is written as comma-separated IDs; for example, cards 5 and 9 give
                // "5,9".
                this.bigSrv3.Write(ESQDriver, BIG.Static.BIG.GetEnvironmentAddressFromCustomIDName(this.customID, "ListPresence"), string.Join(",", this.listInside.ToArray()), 0, out this.messageID);
            }
            else
            {
                this.bigSrv3.Write(ESQDriver, BIG.Static.BIG.GetAreaAddressFromCustomIDName(this.customID, "CountPresence"), this.countInside, 0, out this.messageID);
                this.bigSrv3.Write(ESQDriver, BIG.Static.BIG.GetAreaAddressFromCustomIDName(this.customID, "ListPresence"), string.Join(",", this.listInside.ToArray()), 0, out this.messageID);
            }
            int i;

            for (i = 0; i < this.parentAreas.Count; i++)
            {
                this.parentAreas[i].sendInfo();
            }

            // The payload joins the node kind, the internal ID and the count; for example, an
            // environment with id 12 and two cards inside gives "True_12_2".
            this.bigSrv3.Refresh(ESQDriver, "RESERVED_PRESENCE_IN_ENVIRONMENT_CHANGED", this.isEnvironment.ToString() + "_" + this.id.ToString() + "_" + this.countInside.ToString(), 0, "STRING", out this.messageID);
        }
    }
}
