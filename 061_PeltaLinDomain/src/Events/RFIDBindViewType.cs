/*
 * Chooses between the two RFID binding views, RFIDBind (zero) and UhfRFID (one).
 */
namespace PeltaLin.Domain.Events {
    public enum RFIDBindViewType { 
        RFIDBind,
        UhfRFID,
    }
}
