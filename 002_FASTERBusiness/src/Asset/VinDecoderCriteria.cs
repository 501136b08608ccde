using FASTER.Application.TableLookup;
using System;
using System.Linq;
using System.Data.SqlClient;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// VinDecoderCriteria (criteria class).<br />
    /// This is a generated <see cref="VinDecoderCriteria"/> business object.
    /// </summary>

    [Serializable]
    public class VinDecoderCriteria : Csla.CriteriaBase<VinDecoderCriteria>, IVinDecoderCriteria
    {
        //
        // Properties
        //

        /// <summary>
        /// Gets or sets the Asset value
        /// </summary>
        static readonly Csla.PropertyInfo<Asset> AssetProperty = RegisterProperty<Asset>(c => c.Asset);
        /// <summary>
        /// Criteria for decoding against an existing asset, where the template variant carries an
        /// AssetFromTemplate instead.
        /// </summary>
        public Asset Asset
        {
            get { return ReadProperty(AssetProperty); }
            set { LoadProperty(AssetProperty, value); }
        }


        /// <summary>
        /// Gets or sets the Make value from table Lookup
        /// </summary>
        static readonly Csla.PropertyInfo<TLMake> MakeProperty = RegisterProperty<TLMake>(c => c.Make);
        /// <summary>
        /// Setters use LoadProperty, so values are stored without rule checks or change tracking.
        /// </summary>
        public TLMake Make
        {
            get { return ReadProperty(MakeProperty); }
            set { LoadProperty(MakeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Model value from table Lookup
        /// </summary>
        static readonly Csla.PropertyInfo<TLModel> ModelProperty = RegisterProperty<TLModel>(c => c.Model);
        public TLModel Model
        {
            get { return ReadProperty(ModelProperty); }
            set { LoadProperty(ModelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Drive Train value from table Lookup
        /// </summary>
        static readonly Csla.PropertyInfo<TLDriveTrain> DriveTrainProperty = RegisterProperty<TLDriveTrain>(c => c.DriveTrain);
        public TLDriveTrain DriveTrain
        {
            get { return ReadProperty(DriveTrainProperty); }
            set { LoadProperty(DriveTrainProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Engine value from table Lookup
        /// </summary>
        static readonly Csla.PropertyInfo<TLEngine> EngineProperty = RegisterProperty<TLEngine>(c => c.Engine);

        public TLEngine Engine
        {
            get { return ReadProperty(EngineProperty); }
            set { LoadProperty(EngineProperty, value); }
        }

        //
        // Construction
        //

        /// <summary>
        /// Initializes a new instance of the <see cref="VinDecoderCriteria"/> class.
        /// </summary>
        public VinDecoderCriteria()
        { }
    }
}
