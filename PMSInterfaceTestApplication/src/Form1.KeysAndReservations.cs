/*
 * Event handlers for a Windows Forms test form that sends key, check-in/out and reservation
 * requests to the PMS object and shows the outcome. Most handlers follow one sequence: clear
 * ErrorMemo, call PMS.ResetLastError, pass the text boxes and check boxes of one form section to a
 * single PMS method, write an "OK!" or "failed!" line, then copy PMS.LastErrorCode and
 * LastErrorDescription into two shared labels. Handlers whose PMS call also yields required
 * operations pass that array to ShowAllRequiredOperations. Lookup handlers fill their section's
 * labels on success and put "?" in the same labels on failure.
 */
using System;
using System.Collections;

using System.Windows.Forms;

using Melveto.Classes;
using BIG.Gateways.Classes;

namespace PMSInterfaceTestApplication
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
		private void PrintRequiredOperationsStatusForGateway(BIGGatewayClient Gateway)
		{
		}

        private void ButtonPrintAllRequiredOperationStatus_Click(object sender, System.EventArgs e)
		{
			
		}

		private void ShowAllRequiredOperations(PMSRequiredOperation[] PMSROs)
		{
		  	
			
		}

		/// <summary>
		/// Sends the card code, tag code and write-waiting flag from the DeleteKey section. The
		/// required-operations array is an out parameter, so C# guarantees it is assigned once the
		/// call returns, and it is forwarded whether DeleteKey succeeded or not.
		/// </summary>
		private void ButtonDeleteKey_Click(object sender, EventArgs e)
		{
			PMSRequiredOperation[] requiredOperations;

			// Clearing the memo and resetting the last error come before the PMS call, so the memo
			// line and the error labels read afterwards describe only this click.
			ErrorMemo.Clear();
			PMS.ResetLastError();

			if(PMS.DeleteKey(EditCardCode_DeleteKey.Text,
				EditTagCode_DeleteKey.Text,
				CheckBoxWriteWaiting_DeleteKey.Checked,
				out requiredOperations) == true)
			{
				AddErrorMemoLine("DeleteKey OK!");
			}
			else
			{
				AddErrorMemoLine("DeleteKey failed!");
			}

			ShowAllRequiredOperations(requiredOperations);
			
			// The error labels are read after the OK/failed branch, so they show the code and
			// description left by DeleteKey in both outcomes.
			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// Check-in passes six text values in a fixed order (reservation, customer code, first
		/// name, surname, city, room) and gets no required operations back, so nothing is forwarded
		/// to ShowAllRequiredOperations.
		/// </summary>
		private void ButtonCheckIn_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			if(PMS.CheckIn(EditReservationCode_CheckIn.Text,
				EditCustomerCode_CheckIn.Text,
				EditFirstName_CheckIn.Text,
				EditSurname_CheckIn.Text,
				EditCity_CheckIn.Text,
				EditRoomNumber_CheckIn.Text) == true)
			{
				AddErrorMemoLine("CheckIn OK!");
			}
			else
			{
				AddErrorMemoLine("CheckIn failed!");
			}

			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		private void ButtonCheckOut_Click(object sender, EventArgs e)
		{
			PMSRequiredOperation[] requiredOperations;

			ErrorMemo.Clear();
			PMS.ResetLastError();

			// se il primo controllo è verificato allora il campo room number è pieno
			if(EditReservationCode_CheckOut.Text == "" &&
				EditCustomerCode_CheckOut.Text == "" &&
				EditFirstName_CheckOut.Text == "" &&
				EditSurname_CheckOut.Text == "" &&
				EditCity_CheckOut.Text == "" &&
				EditRoomNumber_CheckOut.Text != "")
			{
				// Both overloads get the write-waiting check box and a literal true as their last
				// argument, so the two branches differ only in which identifying fields reach PMS.
				if(PMS.CheckOut(EditRoomNumber_CheckOut.Text,
					CheckBoxWriteWaiting_CheckOut.Checked,
					out requiredOperations, true) == true)
				{
					AddErrorMemoLine("CheckOut OK!");
				}
				else
				{
					AddErrorMemoLine("CheckOut failed!");
				}
			}
			else
			{
				if(PMS.CheckOut(EditReservationCode_CheckOut.Text, EditCustomerCode_CheckOut.Text,
					EditFirstName_CheckOut.Text, EditSurname_CheckOut.Text,
					EditCity_CheckOut.Text, EditRoomNumber_CheckOut.Text,
					CheckBoxWriteWaiting_CheckOut.Checked,
					out requiredOperations, true) == true)
				{
					AddErrorMemoLine("CheckOut OK!");
				}
				else
				{
					AddErrorMemoLine("CheckOut failed!");
				}
			}
				
			// Each branch passes requiredOperations as an out argument, so it is definitely
			// assigned here whichever overload ran.
			ShowAllRequiredOperations(requiredOperations);

			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// WhiteKey takes only the card programmer code and returns no data, so the handler reports
		/// just success or failure and the error labels.
		/// </summary>
		private void ButtonWhiteKey_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			if(PMS.WhiteKey(EditCardProgrammerCode_WhiteKey.Text) == true)
			{
				AddErrorMemoLine("WhiteKey OK!");
			}
			else
			{
				AddErrorMemoLine("WhiteKey failed!");
			}

			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// ReadKey returns every key attribute through out parameters. The declarations below only
		/// give those outputs names, and their values are used only inside the success branch.
		/// </summary>
		private void ButtonReadKey_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			string tagCode;
			string cardCode;
			DateTime expirationDate;
			long countDown;
			bool activeCheck;
			bool cancelled;
			string customerFirstName;
			string customerLastName;
			string customerCity;
			string customerCode;
			string[] roomNumbers;
			string[] commonAccesses;
			string[] reservationCodes;

			if(PMS.ReadKey(EditCardProgrammerCode_ReadKey.Text,
				out tagCode,
				out cardCode,
				out expirationDate,
				out activeCheck,
				out countDown,
				out cancelled,
				out roomNumbers,
				out commonAccesses,
				out customerFirstName,
				out customerLastName,
				out customerCity,
				out customerCode,
				out reservationCodes) == true)
			{
				AddErrorMemoLine("ReadKey OK!");

				// Each array is joined with a trailing space after every element. For example
				// ["101","102"] becomes "101 102 ", and an empty array leaves an empty label.
				string roomNumbersVisualization = "";
				for(int i = 0; i < roomNumbers.Length; i++)
				{
					roomNumbersVisualization = roomNumbersVisualization + roomNumbers[i] + " ";
				}

				string commonAccessesVisualization = "";
				for(int i = 0; i < commonAccesses.Length; i++)
				{
					commonAccessesVisualization = commonAccessesVisualization + commonAccesses[i] + " ";
				}

				string reservationCodesVisualization = "";
				for(int i = 0; i < reservationCodes.Length; i++)
				{
					reservationCodesVisualization = reservationCodesVisualization + reservationCodes[i] + " ";
				}

				LabelRoomNumber_ReadKey.Text = roomNumbersVisualization;
				// tagCode is already a string, so ToString returns its text, but it would throw if
				// ReadKey returned null here. That is not the case for cardCode on the next line,
				// which is assigned directly.
				LabelTagCode_ReadKey.Text = tagCode.ToString();
				LabelCardCode_ReadKey.Text = cardCode;
				LabelCommonAccesses_ReadKey.Text = commonAccessesVisualization;
				LabelReservationCodes_ReadKey.Text = reservationCodesVisualization;
				LabelExpirationDate_ReadKey.Text = expirationDate.ToString();
				LabelCountDown_ReadKey.Text = countDown.ToString();
				LabelCustomerFirstName_ReadKey.Text = customerFirstName;
				LabelCustomerCode_ReadKey.Text = customerCode;
				LabelCustomerLastName_ReadKey.Text = customerLastName;
				LabelCustomerCity_ReadKey.Text = customerCity;
			}
			else
			{
				AddErrorMemoLine("ReadKey failed!");

				// On failure the same eleven labels set on success are overwritten with "?", so no
				// value from an earlier successful read stays on screen.
				LabelRoomNumber_ReadKey.Text = "?";
				LabelTagCode_ReadKey.Text = "?";
				LabelCardCode_ReadKey.Text = "?";
				LabelCommonAccesses_ReadKey.Text = "?";
				LabelReservationCodes_ReadKey.Text = "?";
				LabelCountDown_ReadKey.Text = "?";
				LabelExpirationDate_ReadKey.Text = "?";
				LabelCustomerFirstName_ReadKey.Text = "?";
				LabelCustomerCode_ReadKey.Text = "?";
				LabelCustomerLastName_ReadKey.Text = "?";
				LabelCustomerCity_ReadKey.Text = "?";
			}

			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// Sends the card code, tag code, room number and write-waiting flag. The extra boolean out
		/// result is declared inline and is not shown. Only the required operations and the error
		/// labels reach the form.
		/// </summary>
		private void ButtonAddAccessToKey_Click(object sender, EventArgs e)
		{
			PMSRequiredOperation[] requiredOperations;

			ErrorMemo.Clear();
			PMS.ResetLastError();

			if(PMS.AddAccessToKey(EditCardCode_AddAccessToKey.Text, EditTagCode_AddAccessToKey.Text,
				EditRoomNumber_AddAccessToKey.Text, CheckBoxWriteWaiting_AddAccessToKey.Checked,
				out requiredOperations, out bool cisaRewriteCard) == true)
			{
				AddErrorMemoLine("AddAccessToKey OK!");
			}
			else
			{
				AddErrorMemoLine("AddAccessToKey failed!");
			}

			ShowAllRequiredOperations(requiredOperations);
			
			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// Mirrors AddAccessToKey with the same four inputs from its own section and the same two
		/// outputs, removing a room's access from the key.
		/// </summary>
		private void ButtonRemoveAccessToKey_Click(object sender, EventArgs e)
		{
			PMSRequiredOperation[] requiredOperations;

			ErrorMemo.Clear();
			PMS.ResetLastError();

			if(PMS.RemoveAccessToKey(EditCardCode_RemoveAccessToKey.Text,
				EditTagCode_RemoveAccessToKey.Text,
				EditRoomNumber_RemoveAccessToKey.Text,
				CheckBoxWriteWaiting_RemoveAccessToKey.Checked,
				out requiredOperations, out bool cisaRewriteCard) == true)
			{
				AddErrorMemoLine("RemoveAccessToKey OK!");
			}
			else
			{
				AddErrorMemoLine("RemoveAccessToKey failed!");
			}

			ShowAllRequiredOperations(requiredOperations);
			
			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// The new card and tag codes are written to their labels after the branch, in both
		/// outcomes. On failure they show whatever values DuplicateKey assigned to its out
		/// parameters.
		/// </summary>
		private void ButtonDuplicateKey_Click(object sender, EventArgs e)
		{
			string newCardCode;
			string newTagCode;

			ErrorMemo.Clear();
			PMS.ResetLastError();

			if(PMS.DuplicateKey(EditCardCode_DuplicateKey.Text, out newCardCode,
				EditTagCode_DuplicateKey.Text, out newTagCode) == true)
			{
				AddErrorMemoLine("DuplicateKey OK!");
			}
			else
			{
				AddErrorMemoLine("DuplicateKey failed!");

			}

			LabelNewCardCode_DuplicateKey.Text = newCardCode;
			LabelNewTagCode_DuplicateKey.Text = newTagCode;
			
			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// WriteKey gets the card code, tag code and card programmer code. It returns no data, only
		/// a success flag.
		/// </summary>
		private void ButtonWriteKey_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			if(PMS.WriteKey(EditCardCode_WriteKey.Text, EditTagCode_WriteKey.Text,
				EditCardProgrammerCode_WriteKey.Text) == true)
			{
				AddErrorMemoLine("WriteKey OK!");
			}
			else
			{
				AddErrorMemoLine("WriteKey failed!");
			}

			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// The customer code and the old first name, surname and city come first, then the new
		/// title, first name, surname and city. Argument order matters because all eight are plain
		/// strings, so a swap would not be caught when the code compiles.
		/// </summary>
		private void ButtonEditData_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			if(PMS.EditData(EditCustomerCode_EditData.Text,
				EditOldFirstName_EditData.Text, EditOldSurName_EditData.Text, EditOldCity_EditData.Text,
				EditNewTitle_EditData.Text, EditNewFirstName_EditData.Text,
				EditNewSurName_EditData.Text, EditNewCity_EditData.Text) == true)
			{
				AddErrorMemoLine("EditData OK!");
			}
			else
			{
				AddErrorMemoLine("EditData failed!");
			}

			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// GetParameter returns the value as a string, using the typed default value as its
		/// fallback argument. The result goes straight to LabelParameter, with no memo line and no
		/// update of the error labels.
		/// </summary>
		private void ButtonGetParameter_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			LabelParameter.Text = PMS.GetParameter(EditParameterName_GetParameter.Text,
				EditDefaultValue_GetParameter.Text);
		}

        /// <summary>
        /// Reports success or failure in the memo only. Unlike the key handlers, it leaves the
        /// last-error labels showing whatever they held before.
        /// </summary>
        private void ButtonSetParameter_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			if(PMS.SetParameter(EditParameterName_SetParameter.Text,
				EditValue_SetParameter.Text) == true)
			{
				AddErrorMemoLine("SetParameter OK!");
			}
			else
			{
				AddErrorMemoLine("SetParameter failed!");
			}

			return;
		}

		/// <summary>
		/// Only reads the DBConnectionString property into a label. It neither clears the memo nor
		/// resets the last error.
		/// </summary>
		private void ButtonDBConnectionString_Click(object sender, EventArgs e)
		{
			LabelDBConnectionString.Text = PMS.DBConnectionString;
		}

		/// <summary>
		/// The label is emptied before the loop, so each click replaces the previous list. For
		/// example, ["1","2"] displays as "1 2 ".
		/// </summary>
		private void button2_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			string[] roomNumbers = PMS.GetDefaultRoomNumbers();

			LabelDefaultRoomNumbers_GetDefaultRoomNumbers.Text = "";

			for(int i = 0; i < roomNumbers.Length; i++)
			{
				LabelDefaultRoomNumbers_GetDefaultRoomNumbers.Text =
					LabelDefaultRoomNumbers_GetDefaultRoomNumbers.Text + roomNumbers[i] + " ";
			}
		}

		/// <summary>
		/// The room number is passed before the reservation code. Both are strings, so swapping
		/// them would still compile.
		/// </summary>
		private void button3_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			if(PMS.AddRoomToReservation(EditRoomNumber_AddRoomNumberToReservation.Text,
				EditReservationCode_AddRoomNumberToReservation.Text) == true)
			{
				AddErrorMemoLine("AddRoomToReservation OK!");
			}
			else
			{
				AddErrorMemoLine("AddRoomToReservation failed!");
			}

			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// Looks up a reservation by its code alone and shows seven fields: arrival, departure,
		/// title, first name, last name, city and customer code.
		/// </summary>
		private void button4_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			string customerTitle;
			string customerFirstName;
			string customerLastName;
			string customerCity;
			string customerCode;
			BIG.Static.Enum.ReservationState reservationState;
			DateTime arrivalDate;
			DateTime departureDate;
			ArrayList roomNumbers;

			if(PMS.GetReservationData(EditReservationCode_GetReservationData1.Text,
				out customerTitle,
				out customerFirstName,
				out customerLastName,
				out customerCity,
				out customerCode,
				out arrivalDate,
				out departureDate,
				out reservationState,
				out roomNumbers) == true)
			{
				LabelArrivalDate_GetReservationData1.Text = arrivalDate.ToString();
				LabelDepartureDate_GetReservationData1.Text = departureDate.ToString();
				LabelCustomerTitle_GetReservationData1.Text = customerTitle;
				LabelCustomerFirstName_GetReservationData1.Text = customerFirstName;
				LabelCustomerLastName_GetReservationData1.Text = customerLastName;
				LabelCustomerCity_GetReservationData1.Text = customerCity;
				LabelCustomerCode_GetReservationData1.Text = customerCode;
			}
			else
			{
				LabelArrivalDate_GetReservationData1.Text = "?";
				LabelDepartureDate_GetReservationData1.Text = "?";
				LabelCustomerTitle_GetReservationData1.Text = "?";
				LabelCustomerFirstName_GetReservationData1.Text = "?";
				LabelCustomerLastName_GetReservationData1.Text = "?";
				LabelCustomerCity_GetReservationData1.Text = "?";
				LabelCustomerCode_GetReservationData1.Text = "?";
			}
			
			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// Identifies the reservation by room number and customer code. The customer's names and
		/// city come back as outputs, so this section has no customer-code label.
		/// </summary>
		private void button5_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			string customerTitle;
			string customerFirstName;
			string customerLastName;
			string customerCity;
			BIG.Static.Enum.ReservationState reservationState;
			DateTime arrivalDate;
			DateTime departureDate;
			ArrayList roomNumbers;

			if(PMS.GetReservationData(EditRoomNumber_GetReservationData2.Text,
				EditCustomerCode_GetReservationData2.Text,
				out customerTitle,
				out customerFirstName,
				out customerLastName,
				out customerCity,
				out arrivalDate,
				out departureDate,
				out reservationState,
				out roomNumbers) == true)
			{
				LabelArrivalDate_GetReservationData2.Text = arrivalDate.ToString();
				LabelDepartureDate_GetReservationData2.Text = departureDate.ToString();
				LabelCustomerTitle_GetReservationData2.Text = customerTitle;
				LabelCustomerFirstName_GetReservationData2.Text = customerFirstName;
				LabelCustomerLastName_GetReservationData2.Text = customerLastName;
				LabelCustomerCity_GetReservationData2.Text = customerCity;
			}
			else
			{
				LabelArrivalDate_GetReservationData2.Text = "?";
				LabelDepartureDate_GetReservationData2.Text = "?";
				LabelCustomerTitle_GetReservationData2.Text = "?";
				LabelCustomerFirstName_GetReservationData2.Text = "?";
				LabelCustomerLastName_GetReservationData2.Text = "?";
				LabelCustomerCity_GetReservationData2.Text = "?";
			}

			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

		/// <summary>
		/// Identifies the reservation by room number plus first name, surname and city. Only title,
		/// customer code and the two dates are returned as strings to display.
		/// </summary>
		private void button6_Click(object sender, EventArgs e)
		{
			ErrorMemo.Clear();
			PMS.ResetLastError();

			string customerTitle;
			string customerCode;
			BIG.Static.Enum.ReservationState reservationState;
			DateTime arrivalDate;
			DateTime departureDate;
			ArrayList roomNumbers;

			if(PMS.GetReservationData(EditRoomNumber_GetReservationData3.Text,
				EditCustomerFirstName_GetReservationData3.Text,
				EditCustomerSurName_GetReservationData3.Text,
				EditCustomerCity_GetReservationData3.Text,
				out customerTitle,
				out customerCode,
				out arrivalDate,
				out departureDate,
				out reservationState,
				out roomNumbers) == true)
			{
				LabelArrivalDate_GetReservationData3.Text = arrivalDate.ToString();
				LabelDepartureDate_GetReservationData3.Text = departureDate.ToString();
				LabelCustomerTitle_GetReservationData3.Text = customerTitle;
				LabelCustomerCode_GetReservationData3.Text = customerCode;
			}
			else
			{
				LabelArrivalDate_GetReservationData3.Text = "?";
				LabelDepartureDate_GetReservationData3.Text = "?";
				LabelCustomerTitle_GetReservationData3.Text = "?";
				LabelCustomerCode_GetReservationData3.Text = "?";
			}

			LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
			LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
		}

        /// <summary>
        /// Unlike the other handlers, it does not clear the memo or reset the last error, and it
        /// does not update the error labels.
        /// </summary>
        private void cmdGetRoomNumberByReservationCode_Click(object sender, EventArgs e)
        {
            
            ArrayList roomNumbers;
            if (PMS.GetRoomNumbersByReservationCode(txtReservationCode.Text, 
                out roomNumbers) == true)
            {
                // roomNumbers is checked for null even on success, so a successful call that
                // yields no list adds nothing. Items are appended without clearing
                // listRoomNumbers, so repeated clicks accumulate entries.
                if (roomNumbers != null)
                {
                    for (int i = 0; i < roomNumbers.Count; i++)
                    {
                        listRoomNumbers.Items.Add(roomNumbers[i].ToString());
                    }
                }
            }

        }

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            // disposing is true when Dispose is called explicitly and false from the finalizer.
            // Designer components are released only in the first case, and only when the container
            // was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Form releases its own window resources last, after the component container
            // has been disposed.
            base.Dispose(disposing);
        }
    }
}
