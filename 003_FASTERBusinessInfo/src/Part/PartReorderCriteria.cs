/*
 * Carries the filter values for a reorder part search. ReorderPartSearchInfoList.GetInfoList hands
 * it to the data portal, whose fetch sends each property as a parameter of the
 * Inventory.ReorderPartSearchGet procedure.
 */
using System;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartReorderCriteria
    {
        private int _vendorID;
        
        public int VendorID
        {
            get { return _vendorID; }
            // VendorID is the only criterion with a setter, so it can be changed after
            // construction; the rest stay as the constructor set them.
            set
            {
                _vendorID = value; 
            }
        }

        private readonly string _partNumber;

        public string PartNumber
        {
            get { return _partNumber; }
        }

        private readonly string _storeroom;

        public string Storeroom
        {
            get { return _storeroom; }
        }

        private readonly string _partCategory;

        public string PartCategory
        {
            get { return _partCategory; }
        }

        private readonly string _binLocation;

        public string BinLocation
        {
            get { return _binLocation; }
        }

        private readonly string _partUsage;

        public string PartUsage
        {
            get { return _partUsage; }
        }

        private readonly Boolean _exactMatch;
        
        public Boolean ExactMatch
        {
            get
            {
                return _exactMatch;
            }
        }

        public PartReorderCriteria(int vendorID, string partNumber, string storeroom, string partCategory, string binLocation, string partUsage, Boolean exactMatch)
        {
            _vendorID = vendorID;
            _partNumber = partNumber;
            _storeroom = storeroom;
            _partCategory = partCategory;
            _binLocation = binLocation;
            _partUsage = partUsage;
            _exactMatch = exactMatch;
        }
    }
}
