/*
 * After a reservation is removed or a customer checks out, this revokes card access for one
 * environment. Cards valid only there are wiped from the transponder, then either saved as
 * unwritten or deleted. Cards also valid elsewhere lose just that environment's link. Removed
 * cards are then dropped from the caller's list, and a refresh notice is sent to the server.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Security;
using System.Security.Cryptography;
using System.Timers;
using System.Windows.Forms;

using BIG.Database.Classes;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Melveto.WCS.Package
{
	public partial class MainForm : RibbonForm
	{
		/// <summary>
		/// The list is passed by ref so the caller's list shrinks in place; a null or empty list
		/// does nothing.
		/// </summary>
		private void UpdateCardsAfterReservationRemovedOrCheckOut(ref List<BIGCardDB> CustomerCards, int IDEnvironment)
		{
			if (CustomerCards != null && CustomerCards.Count > 0)
			{
				// IDs are collected and removed after the loop, because removing inside this
				// indexed loop would skip the following card.
				List<int> cardToRemove = new List<int>();
				for (int countCard = 0; countCard < CustomerCards.Count; countCard++)
				{
					// verifico se vale solo per tale reservation
					if (CustomerCards[countCard].AccessAllowedToEnvironment(IDEnvironment))
					{
						if (CustomerCards[countCard].AccessAllowedOnlyToEnvironment(IDEnvironment, true))
						{
							if (!cardToRemove.Contains(CustomerCards[countCard].ID))
								cardToRemove.Add(CustomerCards[countCard].ID);
							if (CustomerCards[countCard].BusWritten)
								RemoveCardOnTransponder(CustomerCards[countCard], false);
							if (CustomerCards[countCard].KeepAtCheckOut)
							{
								CustomerCards[countCard].BusWritten = false;
								CustomerCards[countCard].SaveChanges(Globals.CurrentUserLogged.Username);
							}
							else
							{
								CustomerCards[countCard].Delete(Globals.CurrentUserLogged.Username);
							}
						}
						else
						{
							BIGCardEnvironmentDB CardEnv = null;
							// Only a link that exists and is still valid is invalidated, so a
							// repeated call writes nothing again.
							if (Globals.BigQuery.GetCardEnvironmentByCardIDAndEnvironmentID(CustomerCards[countCard].ID, IDEnvironment, out CardEnv) && CardEnv.IsValid)
							{
								CardEnv.IsValid = false;
								CardEnv.SaveChanges(Globals.CurrentUserLogged.Username);
								if (CustomerCards[countCard].BusWritten)
									RemoveAccessFromTransponder(CardEnv, CustomerCards[countCard], false, false);
							}
						}
					}
					// Pumps UI messages between cards so the form stays responsive during the
					// transponder and database work.
					System.Windows.Forms.Application.DoEvents();
				}
				long PositionID;
				Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out PositionID, BIGServer3.Priority.prLow, "srvWCSService");

				if (cardToRemove.Count > 0)
				{
					for (int i = 0; i < cardToRemove.Count; i++)
					{
						// FindIndex removes only the first card with that ID.
						int pos = CustomerCards.FindIndex(card => card.ID == cardToRemove[i]);
						if (pos > -1)
							CustomerCards.RemoveAt(pos);
					}
					// se ci sono carte in elenco ne aggiorno il conteggio
					LoadCustomerCard(-1);
					CardLoaded = null;
				}
			}
		}
	}
}
