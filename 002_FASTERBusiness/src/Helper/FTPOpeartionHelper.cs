/*
 * A serializable CSLA business object with no properties, rules or data access, only a public
 * parameterless constructor.
 */
using System;
using Csla;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Integration;
using Renci.SshNet;
using Renci.SshNet.Common;
using Convert = System.Convert;

namespace FASTER.Business.Helper
{
    [Serializable]
    public class FTPOpeartionHelper : BusinessBase<FTPOpeartionHelper>
    {
        #region Constructor

        public FTPOpeartionHelper()
        {
        }

        #endregion

    }
}
